namespace talnenia.SDKModels
{
    /// <summary>
    /// Event that is raised when a Tool is cancelling
    /// </summary>
    public delegate void ToolCancelEventHandler(ToolModelBase tool, ToolCancelEventArg e);
}
