namespace talnenia.SDKModels
{
    /// <summary>
    /// Event that is raised when a Tool updates its current path
    /// </summary>
    public delegate void ToolCurrentPathEventHandler(ToolModelBase tool, PathEventArgs e);
}
