/*
 * Cancellation callback that identifies the tool only by its ToolEnum value.
 */
using talnenia.SDK.Interop;


namespace talnenia.SDKModels
{
  public delegate void ToolCancelEvent(ToolEnum toolId);
}
