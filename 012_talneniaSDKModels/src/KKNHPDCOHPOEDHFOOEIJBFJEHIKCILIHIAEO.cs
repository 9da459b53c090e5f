/*
 * Select-all handler whose nullable flag allows a third, unset state besides true and false.
 */
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public delegate bool ToolsSelectedAllHandler(bool? isSelected);
}
