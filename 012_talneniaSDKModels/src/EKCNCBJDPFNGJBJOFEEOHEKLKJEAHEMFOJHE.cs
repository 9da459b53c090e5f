using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    /// <summary>
    /// Event that is raised when an action has been Took
    /// </summary>
    public delegate void ToolActionEventHandler(ToolModelBase tool, ActionEventArgs e);
}
