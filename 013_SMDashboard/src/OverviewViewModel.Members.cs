/*
 * The members the other parts of OverviewViewModel call and that none of them declares: the
 * product-status and dashboard refreshes the dispatcher runs, the follow-ups of an analysis or a
 * repair, the repair block, and the two contexts DisplayResult hands its dispatcher work to.
 * LogUtil is the debug log the parts write through.
 */
using talnenia.Controller;

namespace SM.Dashboard
{
    public partial class OverviewViewModel
    {
        /// <summary>
        /// A repair is blocked while no repair is left to the product: the repair limit, or
        /// without one the product state and the Repair entitlement, as IsRepairCountAvailable
        /// decides.
        /// </summary>
        private bool IsRepairBlocked
        {
            get { return !IsRepairCountAvailable(); }
        }

        /// <summary>
        /// Works out the licence and service texts and the action offered from the entitlement
        /// state; GetProductStatusInfo queues it on the UI thread.
        /// </summary>
        private void ShowProductStatusInfo()
        {
            CheckServiceExpired();
        }

        /// <summary>
        /// Queued after DisplayResult: the action offered depends on the counts it has just set.
        /// </summary>
        private void RefreshDashboard()
        {
            ShowProductStatusInfo();
        }

        /// <summary>Shows the problems page for the privacy trackings found.</summary>
        private void TrackingsButtonHandler(object sender)
        {
            DisplayProblemsScreen();
        }

        /// <summary>Shows the problems page for the tools a repair left needing further action.</summary>
        private void MarkupsButtonHandler(object sender)
        {
            DisplayProblemsScreen();
        }

        /// <summary>A repair that returned no result goes back to the overview.</summary>
        private void CloseStartupPageView()
        {
            DisplayOverviewScreen();
        }

        /// <summary>
        /// Run once the repair summary is closed, when tools still need further action: the same
        /// follow-up PerformToolRepair queues when no summary is shown.
        /// </summary>
        private void OnAfterRepairControl()
        {
            MarkupsButtonHandler(null);
        }

        private void ClearBrowsersItems()
        {
            BrowsersItems.Clear();
        }

        /// <summary>
        /// What one DisplayResult pass decided about browser protection; ApplyState builds the
        /// display texts from it on the UI thread.
        /// </summary>
        private class DisplayResultContext
        {
            public OverviewViewModel Owner;
            public bool IsBrowserProtectionRecommended;

            public void ApplyState()
            {
                Owner.set_display_values(IsBrowserProtectionRecommended);
            }
        }

        /// <summary>
        /// The running-browser check of one DisplayResult pass; ShowCannotCleanOverlay tells the
        /// user that the internet junk of running browsers can't be cleaned.
        /// </summary>
        private class BrowserCheckContext
        {
            public DisplayResultContext Parent;
            public bool IsBrowserRunning;

            public void ShowCannotCleanOverlay()
            {
                if (IsBrowserRunning)
                {
                    Parent.Owner.InternetJunkCannotCleanOverlayVisibility = true;
                }
            }
        }
    }

    /// <summary>Debug entries of the dashboard, written through the controller's log.</summary>
    public static class LogUtil
    {
        public static void WriteDebugLog(string methodName, string message)
        {
            Controller.Log(methodName + " " + message, LogCategory.Debug, LogPriority.Low);
        }
    }
}
