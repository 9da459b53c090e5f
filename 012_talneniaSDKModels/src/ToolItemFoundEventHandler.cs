namespace talnenia.SDKModels
{
    /// <summary>
    /// Event that is raised when an item is found in a tool
    /// </summary>
    public delegate void ToolItemFoundEventHandler(ToolModelBase tool, ItemEventArgs e);
}
