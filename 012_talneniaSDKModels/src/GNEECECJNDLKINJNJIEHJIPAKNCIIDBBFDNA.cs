/*
 * Callbacks for a found file and for a list selection identified by its ToolEnum value.
 */
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public delegate void FileFoundEventHandler(FileFound e);
    public delegate void ListItemSelectionHandler(ToolEnum toolId);
}
