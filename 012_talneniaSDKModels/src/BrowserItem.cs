/*
 * Holds one browser name and notifies bound views through the Prism base class whenever the name
 * is assigned.
 */
using Microsoft.Practices.Prism.ViewModel;
namespace talnenia.SDKModels
{
    public class BrowserItem : NotificationObject
    {
        private string browserName = string.Empty;
        public string BrowserName
        {
            get { return browserName; } 
            set 
            { 
                // There is no equality check, so assigning the same name still raises a
                // notification.
                browserName = value;
                this.RaisePropertyChanged(() => this.BrowserName);
            }
        }
        public BrowserItem(string browserName)
        {
            BrowserName = browserName;
        }
    }
}
