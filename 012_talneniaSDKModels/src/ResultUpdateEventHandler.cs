namespace talnenia.SDKModels
{
    /// <summary>
    /// Event that is raised when an item in the tools result has been Updated
    /// </summary>
    public delegate void ResultUpdateEventHandler(ToolModelBase tool, ResultUpdateEventArgs e);   
}
