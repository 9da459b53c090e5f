using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    /// <summary>
    /// Event that is raised when a Tool has profress updated
    /// </summary>
    public delegate void ToolProgressEventHandler(ToolModelBase tool, ProgressEventArgs e);
}
