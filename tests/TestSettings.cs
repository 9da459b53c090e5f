using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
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

        /// <summary>
        /// A navigation journal's line ("Region contract") with the contract replaced by the one type
        /// that the program's assemblies export under it, as the region manager would resolve it.
        /// </summary>
        internal static string ShownView(string line)
        {
            string[] words = line.Split(' ');
            if (!words[0].EndsWith("Region"))
                return line;
            return words[0] + " " + Assert.Single(Exports.Value[words[1]]);
        }

        /// <summary>
        /// Each export name in the program's assemblies with the types exported under it, read once
        /// from their metadata: Mono can't load a WPF view type.
        /// </summary>
        private static readonly Lazy<ILookup<string, string>> Exports = new Lazy<ILookup<string, string>>(() =>
        {
            var exports = new List<KeyValuePair<string, string>>();
            foreach (string part in new[] { "ProductHelper", "talnenia.Infrastructure", "dashboard", "internetsecurity", "systemboost", "reports", "mainmodule", "tools" })
            {
                using (var pe = new PEReader(File.OpenRead(Assembly.Load(part).Location)))
                {
                    MetadataReader md = pe.GetMetadataReader();
                    foreach (TypeDefinition type in md.TypeDefinitions.Select(md.GetTypeDefinition))
                    {
                        foreach (CustomAttribute export in type.GetCustomAttributes().Select(md.GetCustomAttribute))
                        {
                            if (export.Constructor.Kind != HandleKind.MemberReference)
                                continue;
                            EntityHandle attribute = md.GetMemberReference((MemberReferenceHandle)export.Constructor).Parent;
                            BlobReader value = md.GetBlobReader(export.Value);
                            value.ReadUInt16();
                            if (attribute.Kind == HandleKind.TypeReference && md.GetString(md.GetTypeReference((TypeReferenceHandle)attribute).Name) == nameof(ExportAttribute)
                                && value.RemainingBytes > 2)
                                exports.Add(new KeyValuePair<string, string>(value.ReadSerializedString(), md.GetString(type.Name)));
                        }
                    }
                }
            }
            return exports.ToLookup(e => e.Key, e => e.Value);
        });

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
