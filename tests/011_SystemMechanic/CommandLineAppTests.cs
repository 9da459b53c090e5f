using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;
using talnenia.Common;
using talnenia.Controller.SQLite;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Xunit;

namespace talnenia.Tests.SystemMechanic
{
    /// <summary>
    /// The unattended analyze and repair (the auto analyze/repair switches) through the engine
    /// stand-in. The constructor takes WPF's StartupEventArgs, which Mono lacks, so the test sets the
    /// tool model the constructor would take from the catalogue and calls its Analyze and Repair.
    /// </summary>
    public class CommandLineAppTests
    {
        static void Run(object app, string step, string outputFile)
        {
            typeof(global::SystemMechanic.CommandLineApp).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app, new object[] { outputFile });
        }

        [Fact]
        public void AnalyzeWritesAndStoresTheResultThatRepairThenRepairs()
        {
            var model = Assert.IsType<HomePageToolModel>(SDKModel.Tools[ToolEnum.SystemAV]);
            // No analysis stored from an earlier run.
            UserDBController.Instance.InsertValue(model.DBTable, ToolEnum.SystemAV + "_" + ProfileEnum.activecare, "");
            var app = FormatterServices.GetUninitializedObject(typeof(global::SystemMechanic.CommandLineApp));
            typeof(global::SystemMechanic.CommandLineApp).GetField("AnalayzeToolModel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(app, model);
            string analyzeFile = Path.GetTempFileName(), repairFile = Path.GetTempFileName();
            File.Delete(analyzeFile);
            File.Delete(repairFile);
            try
            {
                Run(app, "Repair", repairFile);
                Assert.False(File.Exists(repairFile));

                Run(app, "Analyze", analyzeFile);
                Run(app, "Repair", repairFile);

                var analysis = JObject.Parse(File.ReadAllText(analyzeFile));
                var repair = JObject.Parse(File.ReadAllText(repairFile));
                Assert.Equal((int)ActionEnum.ToolActionAnalyze, (int)analysis["Action"]);
                Assert.Equal((int)ActionEnum.ToolActionRepair, (int)repair["Action"]);
                Assert.Equal(ProfileEnum.activecare.ToString(), (string)repair["ProfileName"]);
            }
            finally
            {
                File.Delete(analyzeFile);
                File.Delete(repairFile);
            }
        }
    }
}
