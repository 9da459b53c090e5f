/*
 * Reads the registry cleaner's JSON results into per-area sub-tool results and stores them. After
 * a Clean, when undo saving is enabled for this tool, it also records the whole result tree as the
 * next numbered registry safety-net entry.
 */
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.SDK.Interop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace talnenia.SDKModels
{
    public class RegistryCleanerToolResult : ToolResultModelBase
    {
        public RegistryCleanerToolResult(object RawResult)
            : base(RawResult)
        {
        }

        public override void DeserializeTools()
        {
            dynamic subTools = RawData.Tools;
            // When Tools is missing or is not a JSON array, nothing is added and Tools stays as it
            // was.
            if ((subTools = subTools as JArray) != null)
            {
                foreach (var tool in subTools)
                {
                    Tools.Add(new RegistryCleanerSubToolResult(tool));
                }
            }
        }

        public override void StoreToolResult(string DBTable, string keyPrefix = "")
        {
            // Any keyPrefix passed in is ignored, so results are always stored without a prefix.
            base.StoreToolResult(DBTable, "");
            if (UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SaveUndo + ControllerToolEnum.RegCleanerToolID)
                && Action == ActionEnum.Clean)
            {
                int RegSafetyNetID = 0;
                if (UserDBController.Instance.UserData.RegistrySafetyNet != null && UserDBController.Instance.UserData.RegistrySafetyNet.Length > 0)
                {
                    // Only the last entry's name counts. If it is "7", the new ID is 8. With no
                    // entries, or a name that does not parse, the ID stays 0 and becomes 1.
                    Int32.TryParse(UserDBController.Instance.UserData.RegistrySafetyNet[UserDBController.Instance.UserData.RegistrySafetyNet.Length - 1].Name, out RegSafetyNetID);
                }
                RegSafetyNetID++;
                // The complete result JSON is saved under the new ID, so a later undo can find it.
                UserDBController.Instance.InsertUpdateValue(ControllerTables.RegistrySafetyNet, RegSafetyNetID.ToString(), RawData.ToString());
            }
        }
    }
}
