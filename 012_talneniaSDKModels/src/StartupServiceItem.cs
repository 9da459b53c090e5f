/*
 * A service entry of the startup optimizer's services source. The base class reads the entry; like
 * StartupFileItem, it adds the nullable running flag that the PC status page counts.
 */
namespace talnenia.SDKModels
{
    public class StartupServiceItem : StartupItemBase
    {
        public StartupServiceItem(object item)
                : base(item)
        {
        }

        public bool? IsRunning { get; set; }
    }
}
