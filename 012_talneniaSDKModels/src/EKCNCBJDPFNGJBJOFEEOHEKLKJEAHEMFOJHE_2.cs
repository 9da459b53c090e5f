/*
 * Selection callbacks, one for a result item passed as object and one for a whole tool.
 */
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public delegate void ToolResultSelectionHandler(object selectedItem, bool isSelected);
    public delegate void ToolSelectionEvent(ToolEnum toolId, bool isSelected);
}
