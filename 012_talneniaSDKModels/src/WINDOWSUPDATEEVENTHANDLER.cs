/*
 * Callback carrying only the ToolEnum identifier of the tool it concerns.
 */
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public delegate void WindowsUpdatedHandler(ToolEnum toolId);

}
