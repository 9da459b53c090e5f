using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using P360.ABController;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.EntitlementDefinitions.Entitlements;
using Xunit;

namespace talnenia.Tests.ABController
{
    /// <summary>
    /// One server for the class, as a host holds it: every ABController keeps a listener on the
    /// machine-wide licensing event for good, and a second one would take the first one's signals.
    /// In ACController's collection: both point the licence host setting at their stand-in.
    /// </summary>
    [Collection("ACController")]
    public class ABCOMServerTests : IClassFixture<ABCOMServerTests.Host>
    {
        public class Host : IDisposable
        {
            public readonly bool KeyAccepted;
            public readonly ABCOMServer Server;
            public int EntitlementChanges, UpdateStarts;
            private readonly LicenceServer.LicenceServer licence;
            // Keeps the machine-wide licensing event alive until the server waits on it: the
            // bridge's own handle is dropped when ActivateKey returns, and the signal with it.
            private readonly EventWaitHandle licensingEvent = new EventWaitHandle(false, EventResetMode.AutoReset, CommonConstants.GLOBAL_ActiveBridgeLicensingEvent);
            private readonly EventWaitHandle updateStartedEvent = new EventWaitHandle(false, EventResetMode.ManualReset, CommonConstants.GLOBAL_UpdateStartedEvent);
            private readonly string hostBefore = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.HostUrl);

            public Host()
            {
                int port = TestSupport.FreePort();
                licence = new LicenceServer.LicenceServer(port);
                UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.HostUrl, "127.0.0.1:" + port, true);
                // The bridge activates before the host's server is up, so its signal opens the event.
                KeyAccepted = ABManager.Instance.ActivateKey("AAAA-BBBB-CCCC-DDDD", "user@example.com");
                // The updater tests' signal stays set in this process while its handle lives; left
                // set, the controller would take it before the server wires its handler.
                updateStartedEvent.Reset();
                Server = new ABCOMServer();
                Server.OnEntlitementChanged += () => Interlocked.Increment(ref EntitlementChanges);
                Server.OnUpdateStarted += () => Interlocked.Increment(ref UpdateStarts);
            }

            public void Dispose()
            {
                // Stops the start-up timers that the server's Initialize set, as the host's exit would.
                talnenia.Controller.Controller.Instance.Dispose();
                UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.HostUrl, hostBefore);
                licence.Dispose();
                licensingEvent.Dispose();
                updateStartedEvent.Dispose();
            }
        }

        private readonly Host host;
        private static readonly string PGApplicationId = ApplicationConstants.PG_ApplicationId.ToString();

        public ABCOMServerTests(Host host)
        {
            this.host = host;
        }

        [Fact]
        public void ARefusedKeyIsReportedOnceToTheHostWithItsErrorCode()
        {
            // The server handles a signal a second after it arrives; a second signal would come a
            // second after the first.
            for (int i = 0; i < 150 && host.EntitlementChanges == 0; i++)
                Thread.Sleep(100);
            Thread.Sleep(2500);

            Assert.False(host.KeyAccepted);
            Assert.Equal(1, host.EntitlementChanges);
            Assert.Equal((int)EntitlementErrorCode.EC_SERVER_REJECTED, host.Server.GetActivationErrorCode());
        }

        [Fact]
        public void TheUpdaterStartingAnUpdateIsReportedToTheHost()
        {
            // As 009's ProductInstaller announces an update.
            new EventWaitHandle(false, EventResetMode.ManualReset, CommonConstants.GLOBAL_UpdateStartedEvent).Set();
            for (int i = 0; i < 50 && host.UpdateStarts == 0; i++)
                Thread.Sleep(100);

            Assert.Equal(1, host.UpdateStarts);
        }

        [Fact]
        public void BehindTheLicenceCheckTheEntitlementStateIsUnlicensed()
        {
            bool updated = false;
            EventHandler onUpdated = (o, e) => updated = true;
            EntitlementController.Instance.EntitlementUpdateFinishedEvent += onUpdated;
            try
            {
                Assert.Equal((int)EntitlementState.Unlicensed, host.Server.GetEntitlementStateEx(PGApplicationId));
                Assert.True(updated);
            }
            finally
            {
                EntitlementController.Instance.EntitlementUpdateFinishedEvent -= onUpdated;
            }
        }

        [Fact]
        public void ActivationAndTheUpdateCheckStartTheBridgeAndActiveSyncWithTheApplicationAndTheirCommand()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ab-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string bridge = Path.Combine(folder, CommonConstants.BridgeExecutableName);
            File.WriteAllText(bridge, "#!/bin/sh\necho \"$@\" >> args.txt\n");
            Process.Start("chmod", "+x \"" + bridge + "\"").WaitForExit();
            string location = TalneniaFolderPaths.ActiveCoreLocation;
            TalneniaFolderPaths.ActiveCoreLocation = folder;
            try
            {
                host.Server.ActivatePaidEx(PGApplicationId);
                string[] lines = WaitForLines(Path.Combine(folder, "args.txt"), 1);
                host.Server.ActivateFree();
                lines = WaitForLines(Path.Combine(folder, "args.txt"), 2);
                // The update check starts ActiveSync with the command word it shows the result of.
                File.Copy(bridge, Path.Combine(folder, CommonConstants.SyncExecutableName));
                Process.Start("chmod", "+x \"" + Path.Combine(folder, CommonConstants.SyncExecutableName) + "\"").WaitForExit();
                ((P360.ABController.ABController)typeof(ABCOMServer).GetField("mController", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(host.Server)).CheckForUpdate();
                lines = WaitForLines(Path.Combine(folder, "args.txt"), 3);

                Assert.Equal(new[] { "ActiveCare ProductHelper.exe SMFOpenLoginDirectly", "ActiveCare ProductHelper.exe SMFOpenLogInActivationPurchasePage",
                    "ActiveCare ProductHelper.exe " + SmartUpdaterConstants.ManualCheckForUpdate }, lines);
            }
            finally
            {
                TalneniaFolderPaths.ActiveCoreLocation = location;
                Directory.Delete(folder, true);
            }
        }

        private static string[] WaitForLines(string file, int count)
        {
            string[] lines = new string[0];
            for (int i = 0; i < 50 && lines.Length < count; i++)
            {
                Thread.Sleep(100);
                if (File.Exists(file))
                    lines = File.ReadAllLines(file);
            }
            return lines;
        }
    }
}
