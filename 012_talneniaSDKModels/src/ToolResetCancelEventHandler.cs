namespace talnenia.SDKModels
{
    /// <summary>
    /// Event that is raised when a tool is canceling
    /// </summary>
    public delegate void ToolResetCancelEventHandler(ToolModelBase tool, ToolCancelEventArg e);
}
