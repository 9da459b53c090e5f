using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using Xunit;

// The parts' tests share process-wide state (the settings store and its files, the licence host
// setting, AppProperties), so test classes run one after another, not in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace talnenia.Tests
{
    internal static class TestSettings
    {
        /// <summary>
        /// Before any test: every backend address (bug reports, install records, definitions...)
        /// points at this machine, on a port nothing listens on, so no test reaches a host the code
        /// names. A test that serves one of them sets it to its own listener.
        /// </summary>
        [ModuleInitializer]
        internal static void PointBackendsAtThisMachine()
        {
            foreach (FieldInfo field in typeof(BackendConstants).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.GetValue(null) is string url && Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
                    field.SetValue(null, new UriBuilder(uri) { Host = "127.0.0.1", Port = 9 }.Uri.ToString());
            }
        }
    }

    internal static class TestSupport
    {
        /// <summary>A loopback port that nothing listens on right now.</summary>
        internal static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Points the licence host setting at 127.0.0.1:port for the duration of a test.</summary>
        internal static void WithLicenceHost(int port, Action test)
        {
            var store = UserDBController.Instance;
            string before = store.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.HostUrl);
            store.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.HostUrl, "127.0.0.1:" + port);
            try
            {
                test();
            }
            finally
            {
                store.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.HostUrl, before);
            }
        }
    }
}
