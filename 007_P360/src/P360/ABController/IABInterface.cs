/*
 * The COM interface of ABCOMServer: the calls that installers and outside hosts make.
 */
using System.Runtime.InteropServices;

namespace P360.ABController
{
    [ComVisible(true)]
    public interface IABInterface
    {
        void ActivateFree();
        void ActivateFreeEx(string AppID = "");
        void ActivatePaid();
        void ActivatePaidEx(string AppID = "");
        int GetActivationErrorCode();
        int GetActivationErrorCodeEx(string AppID = "");
        int GetEntitlementState();
        int GetEntitlementStateEx(string AppID = "");
        void OpenBrowser(string productGuid, string pageGuid);
        void ShowAboutUI();
        void ShowAboutUIEx(string AppID = "");
    }
}
