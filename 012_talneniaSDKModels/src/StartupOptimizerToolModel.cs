/*
 * The startup optimizer tool: its results are StartupOptimizerToolResult. EnableStartupItems turns
 * the selected startup items of a result on or off through a repair run; RevertStartupItems sends a
 * stored snapshot's selected items back as undo data, so the engine puts them back as they were.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public class StartupOptimizerToolModel : ToolModelBase
    {
        public StartupOptimizerToolModel(object tool) : base(tool)
        {
        }

        /// <summary>
        /// The wizard step the startup optimizer view shows; the view sets it before each scan.
        /// </summary>
        public int CategoryId { get; set; }

        internal override ToolResultModelBase GetResultModel(object RawResult)
        {
            return new StartupOptimizerToolResult(RawResult);
        }

        public object EnableStartupItems(StartupOptimizerToolResult toolResult, bool? enabled, bool SaveResult)
        {
            var jConfig = new JObject();
            jConfig[SDKModel.ToolConfig] = JObject.Parse(JsonConvert.SerializeObject(toolResult.GetSelectedItems()));
            jConfig["Enabled"] = enabled;
            return Profiles[toolResult.ProfileName].PerformAction(ActionEnum.ToolActionRepair, jConfig.ToString(), SaveResult);
        }

        public object RevertStartupItems(StartupOptimizerToolResult snapshot)
        {
            var jConfig = new JObject();
            jConfig["UndoData"] = JObject.Parse(JsonConvert.SerializeObject(snapshot.GetSelectedItems()));
            return Profiles[snapshot.ProfileName].PerformAction(ActionEnum.ToolActionUndo, jConfig.ToString());
        }
    }
}
