/*
 * Tests the main view model by sending real messages over the named pipe with
 * CommonUtil.ResponseToPipeRequest and waiting for the PropertyChanged that each message should
 * cause; the other tests publish Prism events directly or call a private method through
 * reflection. WithViewModel builds and disposes each view model, then probes the pipe until
 * nothing accepts a connection, so two tests never have a server listening at the same time.
 * Raised attaches its handler before acting, so a change raised while act is still running is not
 * missed.
 */
using System;
using System.ComponentModel;
using System.IO.Pipes;
using System.Reflection;
using System.Threading;
using Microsoft.Practices.Prism.Events;
using SM.SystemMechanic;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using Xunit;

namespace talnenia.Tests.MainModule
{
    /// <summary>The main module's jobs that run without WPF: the messaging pipe and what it routes, the panels, the ActiveCare pass's gate and hide keys.</summary>
    [Collection("ACController")]
    public class MainModuleTests
    {
        /// <summary>
        /// Runs test on a new main view model, then closes it and waits until its server no longer
        /// listens: a pipe server still waiting beside the next test's could take that test's message.
        /// </summary>
        private static void WithViewModel(IEventAggregator events, Action<MainUserControlViewModel> test)
        {
            var viewModel = new MainUserControlViewModel(events, null);
            try
            {
                test(viewModel);
            }
            finally
            {
                viewModel.Dispose();
                // Each pass connects as a client with a 100 ms timeout. A successful connect means
                // a server is still waiting, so the loop tries again. Only a TimeoutException,
                // where nothing accepted within 100 ms, ends the loop; any other exception leaves
                // the finally block.
                while (true)
                {
                    try
                    {
                        using (var client = new NamedPipeClientStream(".", CommonConstants.MessagingNamedPipe, PipeDirection.Out))
                            client.Connect(100);
                    }
                    catch (TimeoutException)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>Runs act and waits until the view model raises property with done() true.</summary>
        private static bool Raised(MainUserControlViewModel viewModel, string property, Func<bool> done, Action act)
        {
            var raised = new ManualResetEvent(false);
            // Both the property name and done() must match. An earlier raise of the same property,
            // before the expected state is reached, does not release the wait.
            PropertyChangedEventHandler handler = (s, e) => { if (e.PropertyName == property && done()) raised.Set(); };
            viewModel.PropertyChanged += handler;
            try
            {
                act();
                // Returns false if no matching raise comes within 10 seconds, and the callers turn
                // that into a failed Assert.True.
                return raised.WaitOne(10000);
            }
            finally
            {
                // Detached even when act throws, so a handler from this call never fires during a
                // later call on the same view model.
                viewModel.PropertyChanged -= handler;
            }
        }

        [Fact]
        public void TheUpdatersInstalledMessageReachesTheMainProgramOverThePipe()
        {
            WithViewModel(new EventAggregator(), viewModel =>
            {
                // Setting the flag first makes the expected change run from true to false, which
                // the predicate waits for.
                viewModel.InstallingMalwareKiller = true;
                Assert.True(Raised(viewModel, nameof(viewModel.InstallingMalwareKiller), () => !viewModel.InstallingMalwareKiller,
                    () => CommonUtil.ResponseToPipeRequest(SmartUpdaterConstants.MKInstalled)));
            });
        }

        [Fact]
        public void AnEngineInstallEndsTheBusyStateAndOnlyAFailedOneAsksForARestart()
        {
            var events = new EventAggregator();
            WithViewModel(events, viewModel =>
            {
                viewModel.InstallingAVEngine = true;
                Assert.True(Raised(viewModel, nameof(viewModel.InstallingAVEngine), () => !viewModel.InstallingAVEngine,
                    () => CommonUtil.ResponseToPipeRequest(SMCommon.SMConstants.AVInstalled)));
                // After a successful install, no restart is requested.
                Assert.False(viewModel.RestartRequiredToInstallAVEngine);

                // The busy flag is set again so the failed install can be seen clearing it too.
                viewModel.InstallingAVEngine = true;
                Assert.True(Raised(viewModel, nameof(viewModel.RestartRequiredToInstallAVEngine), () => viewModel.RestartRequiredToInstallAVEngine,
                    () => CommonUtil.ResponseToPipeRequest(SMCommon.SMConstants.AVInstallFailed)));
                Assert.False(viewModel.InstallingAVEngine);

                // Starts at -1 so that only an id actually published can satisfy the wait below.
                int update = -1;
                events.GetEvent<SystemShieldUpdateEvent>().Subscribe(id => update = id);
                // Two messages are sent in order. The wait ends when InstallingPrivacyGuardian is
                // raised and SystemShieldUpdateEvent has already delivered 3.
                Assert.True(Raised(viewModel, nameof(viewModel.InstallingPrivacyGuardian), () => update == 3,
                    () => { CommonUtil.ResponseToPipeRequest(SMCommon.SMConstants.AVDisplaySSScan); CommonUtil.ResponseToPipeRequest(SmartUpdaterConstants.PGInstalled); }));
            });
        }

        [Fact]
        public void ClosingTheServerEndsItsThread()
        {
            var server = new MessagingServer();
            // StartServer blocks its own thread; the handler ignores every message.
            var thread = new Thread(() => server.StartServer(message => { }));
            thread.Start();
            // This call may run before the thread has entered StartServer. Either way, the thread
            // must end within 5 seconds.
            server.CloseServer();
            Assert.True(thread.Join(5000));
        }

        [Fact]
        public void EachPanelShowsAloneAndCloseHidesThemAll()
        {
            var events = new EventAggregator();
            WithViewModel(events, viewModel =>
            {
                events.GetEvent<AboutWindowSelectedEvent>().Publish(null);
                Assert.True(viewModel.ShowAbout);
                Assert.NotNull(viewModel.AboutControlVM);

                // Opening the second panel must clear the first one.
                events.GetEvent<InstallOnAnotherComputerSelectedEvent>().Publish(0);
                Assert.True(viewModel.InstallOnAnotherComputer);
                Assert.False(viewModel.ShowAbout);

                viewModel.CloseButtonCommand.Execute(null);
                // Close clears all four panel flags, including ones this test never set.
                Assert.False(viewModel.InstallOnAnotherComputer || viewModel.ShowAbout || viewModel.ActivateNow || viewModel.ActivationControl);
            });
        }

        [Fact]
        public void WithoutTheActiveCareEntitlementAToasterEventRunsNoPass()
        {
            // This is a precondition. If the entitlement were left on, the test stops here instead
            // of running a pass.
            Assert.False(EntitlementController.ActiveCare);
            // The last-run ticks are read before the event so the assertion below can show the
            // event wrote nothing.
            string lastRun = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, UserDataTableColumns.ACLastTimeRunTicks);
            var events = new EventAggregator();
            var toaster = new ActiveCareToasterViewModel(events);

            events.GetEvent<ActiveCareToasterEvent>().Publish(0);

            Assert.NotNull(toaster.MultiProgressBarModel);
            Assert.Equal(lastRun, UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, UserDataTableColumns.ACLastTimeRunTicks));
        }

        [Fact]
        public void TheActiveCarePassSkipsAToolWhoseRepairCreditHidesIt()
        {
            var toaster = new ActiveCareToasterViewModel(new EventAggregator());
            // The method is private, so it is found by name. Renaming it leaves this lookup null
            // and the Invoke calls throw.
            MethodInfo useSaved = typeof(ActiveCareToasterViewModel).GetMethod("UseSavedToolResult", BindingFlags.Instance | BindingFlags.NonPublic);

            // The two tools are hidden with second arguments 5 and 0. The assertions show that
            // only the non-zero one makes UseSavedToolResult return true.
            Utils.HideTool((int)ToolEnum.OptimizeSystemDrive, 5, true);
            Utils.HideTool((int)ToolEnum.OptimizeStartup, 0, true);

            Assert.True((bool)useSaved.Invoke(toaster, new object[] { ToolEnum.OptimizeSystemDrive }));
            Assert.False((bool)useSaved.Invoke(toaster, new object[] { ToolEnum.OptimizeStartup }));
        }
    }
}
