/*
 * Cleaner result with no state of its own that forwards history recording and storage to each
 * child tool result in Tools, skipping null entries.
 */
using talnenia.Controller.SQLite;
using talnenia.Controller;
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public class PCCleanerToolResult : ToolResultModelBase
    {
        public PCCleanerToolResult(dynamic RawResult) : base((object)RawResult) { }

        public override void Deserialize()
        {
            base.Deserialize();
        }

        public override void RecordHistory(string historyType)
        {
            foreach (var tool in Tools)
            {
                if (tool != null)
                    tool.RecordHistory(historyType);
            }
        }

        public override void StoreToolResult(string DBTable, string keyPrefix = "")
        {
            foreach (var tool in Tools)
            {
                if (tool != null)
                {
                    // An extra copy under the safety-net prefix is stored only when the user's
                    // SaveUndo setting for that tool is on, the action is Fix and the tool is
                    // OneClickFix; the normal copy is stored in every case.
                    if (UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SaveUndo + tool.ToolID) && Action == ActionEnum.Fix && tool.ToolID == ToolEnum.OneClickFix)
                        tool.StoreToolResult(DBTable, ControllerConstants.SafetyNetPrefix);
                    tool.StoreToolResult(DBTable);
                }
            }
        }
    }
}
