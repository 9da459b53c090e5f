/*
 * The "install on another computer" panel of the main window (MainUserControlViewModel creates it
 * when InstallOnAnotherComputerSelectedEvent arrives).
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;

namespace talnenia.Infrastructure
{
    public class InstallOnAnotherComputerViewModel : NotificationObject
    {
        public InstallOnAnotherComputerViewModel(IEventAggregator eventAggregator)
        {
        }
    }
}
