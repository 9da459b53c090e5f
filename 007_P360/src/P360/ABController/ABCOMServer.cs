/*
 * Exposes an ABController to COM clients as a COM+ serviced component. The constructor creates the
 * controller and subscribes to its entitlement-change and update-start events, then raises them
 * again as this object's own events, which reach COM clients through IABEvents. Every other public
 * method passes its arguments straight to the controller. When the controller field is null, each
 * method falls back to a fixed result: nothing for void calls, -1 for error codes and 0 for
 * entitlement state.
 */
using System;
using System.Runtime.InteropServices;
using System.EnterpriseServices;
using System.Runtime.CompilerServices;
using talnenia.Controller;
using talnenia.Common;

namespace P360.ABController
{
    /// <summary>
    /// With ClassInterfaceType.None, COM callers reach these members only through IABInterface, and
    /// reach the events only through the source interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IABEvents))]
    [Guid("1898CAC2-D9D7-4318-9187-AA9CC2721A4C")]
    [ComVisible(true)]
    public class ABCOMServer : ServicedComponent, IABInterface
    {
        // use the guid as the ClsId

        [ComVisible(false)]
        public delegate void OnEntlitementChangedDel();
        /// <summary>
        /// Event triggered when entitlement information has changed.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.NoInlining)]
        public event OnEntlitementChangedDel OnEntlitementChanged;

        [ComVisible(false)]
        public delegate void OnUpdateStartedDel();
        /// <summary>
        /// Event triggered when Active Bridge reports that an update has started.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.NoInlining)]
        public event OnUpdateStartedDel OnUpdateStarted;

        /// <summary>
        /// Assigned only in the constructor, and never reset in this class; the null checks below
        /// guard each forwarded call.
        /// </summary>
        private ABController mController;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ABCOMServer()
        {
            this.mController = new ABController();

            // These subscriptions give the controller a reference back to this server, so the
            // forwarding stays active for as long as the controller lives.
            this.mController.OnEntlitementChanged += new ActivationEventHandler(AB_OnEntlitementChanged);
            this.mController.OnUpdateStart += new UpdateStartEventHandler(AB_OnUpdateStarted);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void AB_OnEntlitementChanged()
        {
            // The null-conditional call skips raising when no client has subscribed; invoking a
            // null delegate would throw.
            this.OnEntlitementChanged?.Invoke();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void AB_OnUpdateStarted()
        {
            // Same forwarding pattern as the entitlement handler, with no data passed along.
            this.OnUpdateStarted?.Invoke();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ActivateFree()
        {
            if (this.mController != null)
            {
                this.mController.ActivateFree();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ActivateFreeEx(string AppID = "")
        {
            if (this.mController != null)
            {
                this.mController.ActivateFreeEx(AppID);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ActivatePaidEx(string AppID = "")
        {
            if (this.mController != null)
            {
                this.mController.ActivatePaidEx(AppID);
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ActivatePaid()
        {
            if (this.mController != null)
            {
                this.mController.ActivatePaid();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetActivationErrorCode()
        {
            if (this.mController != null)
            {
                return this.mController.GetActivationErrorCode();
            }

            // Fallback when no controller exists; callers get -1 instead of a code from the
            // controller.
            return -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetEntitlementState()
        {
            if (this.mController != null)
            {
                return this.mController.GetEntitlementState();
            }

            // Fallback state when no controller exists, returned as 0.
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetActivationErrorCodeEx(string AppID = "")
        {
            if (this.mController != null)
            {
                return this.mController.GetActivationErrorCodeEx(AppID);
            }

            return -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetEntitlementStateEx(string AppID = "")
        {
            if (this.mController != null)
            {
                return this.mController.GetEntitlementStateEx(AppID);
            }

            return 0;
        }

        /// <summary>
        /// Both identifiers are forwarded exactly as received.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenBrowser(string productGuid, string pageGuid)
        {
            if (this.mController != null)
            {
                this.mController.OpenBrowser(productGuid, pageGuid);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowAboutUI()
        {
            if (this.mController != null)
            {
                this.mController.ShowAboutUI();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowAboutUIEx(string AppID = "")
        {
            if (this.mController != null)
            {
                this.mController.ShowAboutUIEx(AppID);
            }
        }
    }

}
