/*
 * The other half of ActiveCareViewModel: the lists of internet and Windows cleanup tools that
 * ActiveCare runs, each tool with the selection stored for it.
 */
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.SDK.Interop;
using talnenia.SDKModels;

namespace talnenia.Infrastructure
{
    public partial class ActiveCareViewModel
    {
        private void PrepareSelectedToolList()
        {
            InternetCleanerTools = AddToToolList(SDKModel.Tools[ToolEnum.PCCleanupInternet],
                UserDBController.Instance.UserData.ActiveCareInternetTools, ControllerTables.ActiveCareInternetTools);
            WindowsCleanerTools = AddToToolList(SDKModel.Tools[ToolEnum.PCCleanupWindows],
                UserDBController.Instance.UserData.ActiveCareWindowsTools, ControllerTables.ActiveCareWindowsTools);
        }
    }
}
