/*
 * Wires the dashboard overview to its event sources and keeps its status display current. Init
 * subscribes to aggregator events for tool repair, UI culture change and protection install or
 * enable, and to the entitlement singleton's product-changed and update-finished events. It then
 * builds a multi-step bar for the GuardMode tool and feeds it by attaching the bar's callbacks to
 * the tool model's progress, begin, end, path, reset and cancel events. Culture and entitlement
 * updates both reach ShowProductStatusInfo through one dispatcher-queued path, so the refresh
 * always runs on the UI thread.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.Infrastructure.Utils;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;
using Command = Microsoft.Practices.Prism.Commands.DelegateCommand;
using HomePageToolResult = talnenia.SDKModels.HomePageToolResult;
using HomePageToolModel = talnenia.SDKModels.HomePageToolModel;
using EntitlementController = talnenia.Controller.EntitlementController;

namespace SM.Dashboard
{
    [Export(typeof(OverviewViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class OverviewViewModel : NotificationObject
    {
        /// <summary>
        /// Static, so these two belong to the type rather than to the MEF-shared instance and are
        /// common to every instance created in the process.
        /// </summary>
        static string sharedText;
        static int sharedNumber;
        HomePageToolResult homePageToolResult;
        int number1;

        bool flag1,
        flag2,
        flag3,
        flag4,
        flag5;

        ToolEnum[] tools;

        HomePageToolResult homePageToolResult2;
        IEventAggregator eventAggregator;
        HomePageToolModel homePageToolModel;
        ToolModelBase toolModel;

        Thread eventThread;
        bool flag6;

        ICommand command1,
        command2;

        AppMessanger appMessanger;
        MultiProgressBarModel multiProgressBar;
        string text1;
        string text2;
        long longValue;
        string text3;
        int number2;
        string text4;
        string text5;
        string text6;
        string text7;
        bool flag7;
        bool flag8;
        string text8;
        int number3;
        int number4;
        int number5;
        int number6;
        string text9;
        string text10;
        string text11;
        string text12;
        string text13;
        bool flag9;
        bool flag10;
        bool flag11;
        string text14;
        ActiveCareViewModel activeCareViewModel;
        string text15;
        int number7;
        ICommand command3;
        ICommand command4;
        ICommand command5;
        ICommand command6;
        ICommand command7;
        ICommand command8;
        ICommand command9;
        ICommand command10;
        ICommand command11;
        ICommand command12;
        ICommand command13;
        ICommand command14;
        ICommand command15;
        ICommand command16;
        ICommand command17;
        ICommand command18;
        ICommand command19;
        ICommand command20;
        ICommand command21;
        ICommand command22;
        ICommand command23;
        ICommand command24;
        ICommand command25;
        ICommand command26;
        ICommand command27;
        ICommand command28;
        ICommand command29;
        ICommand command30;
        ICommand command31;
        int number8;
        int number9;
        int number10;
        int number11;
        int number12;
        int number13;
        int number14;
        int number15;
        int number16;
        int number17;
        int number18;
        int number19;
        int number20;
        int number21;
        int number22;
        int number23;
        int number24;
        int number25;
        int number26;
        bool flag12;
        bool flag13;
        bool flag14;
        bool flag15;
        bool flag16;
        bool flag17;
        bool flag18;
        bool flag19;
        bool flag20;
        bool flag21;
        bool flag22;
        bool flag23;
        bool flag24;
        bool flag25;
        bool flag26;
        bool flag27;
        bool flag28;
        bool flag29;
        bool flag30;
        bool flag31;
        bool flag32;
        bool flag33;
        string text16;
        ToolResultModelBase toolResult;
        RegistryCompactorToolResult registryCompactorResult;
        SecurityOptimizerToolResult securityOptimizerResult;
        StoredPasswordsToolResult storedPasswordsResult;
        PrivacyShieldToolResult privacyShieldResult;
        NetBoosterToolResult netBoosterResult;
        DiskDefragToolResult diskDefragResult;
        InternetCleanerToolModel.InternetCleanerToolResult internetCleanerResult;
        ToolResultModelBase toolResult2;
        StartupOptimizerToolResult startupOptimizerResult;
        MemoryDefragToolResult memoryDefragResult;
        ConnectionRepairToolResult connectionRepairResult;
        bool flag34;
        bool flag35;
        bool flag36;
        bool flag37;
        bool flag38;
        bool flag39;
        bool flag40;
        bool flag41;
        bool flag42;
        bool flag43;
        bool flag44;
        bool flag45;
        bool flag46;
        bool flag47;
        bool flag48;
        bool flag49;
        bool flag50;
        ObservableCollection<BrowserItem> browserItems;
        bool flag51;
        bool flag52;
        int number27;
        bool flag53;
        bool flag54;
        string text17;
        string text18;
        string text19;
        bool flag55;
        bool flag56;
        bool flag57;
        bool flag58;
        bool flag59;
        int number28;
        int number29;
        int number30;
        int number31;
        int number32;
        string text20;
        bool flag60;
        string text21;
        string text22;
        string text23;
        bool flag61;
        bool flag62;
        int number33;

        /// <summary>
        /// NoInlining keeps Init as its own stack frame, so stack traces and any stack-based method
        /// lookup report Init and not its caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Init()
        {
            // One try covers every step, so a failure stops all later steps but keeps what already
            // ran; if the cast on the tool model fails, the four subscriptions and both
            // entitlement handlers stay attached, but the bar callbacks, the messenger, the status
            // request and the thread are never set up.
            try
            {
                // Prism's plain Subscribe runs the handler on the publishing thread and keeps only
                // a weak reference to it; the shared export keeps this instance alive.
                eventAggregator.GetEvent<HomePageToolRepairedEvent>()
                    .Subscribe(ToolRepairedEvent);

                eventAggregator.GetEvent<UICultureChangeEvent>()
                    .Subscribe(OnUICultureChangedEvent);

                eventAggregator.GetEvent<SystemShieldInstalledEvent>()
                    .Subscribe(SSInstalledEvent);

                eventAggregator.GetEvent<SystemShieldEnableEvent>()
                    .Subscribe(SSEnableEvent);

                // These are CLR events on a singleton, so the singleton holds strong references to
                // this instance for as long as the handlers stay attached.
                EntitlementController.Instance.ProductChangedEvent += ProductChangedHandler;
                EntitlementController.Instance.EntitlementUpdateFinishedEvent += EntitlementUpdateFinishedHandler;

                // The bar must exist before the wiring below, because each += binds to the
                // instance present at that moment; assigning a new MultiProgressBarModel later
                // would leave the tool feeding the old bar.
                MultiProgressBarModel = new MultiProgressBarModel(ToolEnum.GuardMode);
                // A direct cast, so a GuardMode entry of any other model type throws and sends
                // control to the catch.
                homePageToolModel = (HomePageToolModel)SDKModel.Tools[ToolEnum.GuardMode];

                homePageToolModel.ActionProgress += MultiProgressBarModel.ProgressCallback;
                homePageToolModel.ActionBegin += MultiProgressBarModel.ActionBeginCallback;
                homePageToolModel.ActionEnd += MultiProgressBarModel.ActionEndCallback;
                homePageToolModel.PathUpdate += MultiProgressBarModel.PathUpdateCallback;
                homePageToolModel.ResetCancel += MultiProgressBarModel.ResetCancelCallback;
                homePageToolModel.QueryCancel += MultiProgressBarModel.QueryCancelCallback;

                AppMessangerModel = AppMessanger.Instance;


                ProblemsViewModel();
                // Calling the handler directly with a null sender and null args applies the
                // current product at startup, so the handler has to accept nulls.
                ProductChangedHandler(null, null);
                // This only queues the refresh, so the display changes when the UI thread reaches
                // it, after Init has returned if Init runs on that thread.
                GetProductStatusInfo();
                // Called last, so the thread starts only after the subscriptions, the bar and the
                // status request are in place.
                StartAPEventHandlingThread();
            }
            catch (Exception e)
            {
                // The same exception is logged twice; this entry, at medium priority, adds the
                // number of tools the SDK model holds.
                Logging.Log(
                    CommonUtil.GetCurrentMethodName() + "<unreadable>" + SDKModel.Tools.Count,
                    e, Category.Exception, Priority.Medium, true);

                // The second entry, at low priority, adds the home-page tool model's ID.
                Logging.Log(
                    CommonUtil.GetCurrentMethodName() +
                    "<unreadable>" + homePageToolModel.ToolID,
                    e, Category.Exception, Priority.Low, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void EntitlementUpdateFinishedHandler(object sender, EventArgs e)
        {
            // Routing through GetProductStatusInfo keeps the refresh on the UI thread, whichever
            // thread raises the event.
            GetProductStatusInfo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnUICultureChangedEvent(int _call)
        {
            // The argument is ignored, so any culture change triggers the same status refresh.
            GetProductStatusInfo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetProductStatusInfo()
        {
            // BeginInvoke queues the work on the application's dispatcher and returns at once.
            // Calls are not merged, so a culture change followed by a finished entitlement update
            // queues two refreshes, which run in that order.
            Application.Current.Dispatcher.BeginInvoke(new Action(ShowProductStatusInfo));
        }
    }
}
