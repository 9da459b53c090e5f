/*
 * Arguments of the tool events that ToolSink raises from the engine's progress callbacks, in the
 * argument order ToolSink passes them.
 */
using System;

namespace talnenia.SDKModels
{
    /// <summary>
    /// Base of the progress and item arguments. Its Text holds the last string the constructor
    /// gets: a message for progress and a path for items, which the subclasses expose again as Msg
    /// and Path.
    /// </summary>
    public class ActionEventArgs : EventArgs
    {
        /// <summary>
        /// Stores each value exactly as given, with no checks, so numbers from the engine callbacks
        /// pass through unchanged and a null text stays null.
        /// </summary>
        public ActionEventArgs(int index, int toolID, int level, int action, string text)
        {
            Index = index;
            ToolID = toolID;
            Level = level;
            Action = action;
            Text = text;
        }

        public int Index { get; private set; }
        public int ToolID { get; private set; }
        public int Level { get; private set; }
        public int Action { get; private set; }
        public string Text { get; private set; }
    }

    /// <summary>
    /// Adds a count of work done to an action. Nothing here keeps Total above zero or Completed at
    /// or below Total, so a handler working out a percentage must guard a Total of 0; 3 of 12 gives
    /// 25%.
    /// </summary>
    public class ProgressEventArgs : ActionEventArgs
    {
        public ProgressEventArgs(int index, int toolID, int level, int action, int completed, int total, string msg)
            : base(index, toolID, level, action, msg)
        {
            Completed = completed;
            Total = total;
        }

        public int Completed { get; private set; }
        public int Total { get; private set; }
        /// <summary>
        /// Another name for Text and not a separate field, so Msg and Text always return the same
        /// string.
        /// </summary>
        public string Msg => Text;
    }

    public class ItemEventArgs : ActionEventArgs
    {
        /// <summary>
        /// The path is passed to the base as its text, so Path and Text are the same string; item
        /// ID, error code and selection are stored as given.
        /// </summary>
        public ItemEventArgs(int index, int toolID, int level, int action, int itemID, string path, int errorCode, bool selected)
            : base(index, toolID, level, action, path)
        {
            ItemID = itemID;
            ErrorCode = errorCode;
            IsSelected = selected;
        }

        public int ItemID { get; private set; }
        public string Path => Text;
        public int ErrorCode { get; private set; }
        public bool IsSelected { get; private set; }
    }

    /// <summary>
    /// Does not derive from ActionEventArgs, so it carries no action code and keeps Path in its own
    /// field.
    /// </summary>
    public class PathEventArgs : EventArgs
    {
        public PathEventArgs(int index, int toolID, int level, string path)
        {
            Index = index;
            ToolID = toolID;
            Level = level;
            Path = path;
        }

        public int Index { get; private set; }
        public int ToolID { get; private set; }
        public int Level { get; private set; }
        public string Path { get; private set; }
    }

    public class ToolCancelEventArg : EventArgs
    {
        /// <summary>
        /// The parameters come in a different order from the other argument classes: level comes
        /// before toolID. Callers must pass them in this order.
        /// </summary>
        public ToolCancelEventArg(int index, int level, int toolID)
        {
            Index = index;
            Level = level;
            ToolID = toolID;
        }

        public int Index { get; private set; }
        public int Level { get; private set; }
        public int ToolID { get; private set; }
        /// <summary>
        /// The only property a handler can set, so it is how a handler's answer reaches the code
        /// that raised the event. It starts false.
        /// </summary>
        public bool Cancel { get; set; }
    }

    public class ResultUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// Starts with a data type instead of an index, and types both the data type and the data
        /// as object, so handlers must cast them.
        /// </summary>
        public ResultUpdateEventArgs(object dataType, int toolID, int level, int action, object data)
        {
            DataType = dataType;
            ToolID = toolID;
            Level = level;
            Action = action;
            Data = data;
        }

        public object DataType { get; private set; }
        public int ToolID { get; private set; }
        public int Level { get; private set; }
        public int Action { get; private set; }
        public object Data { get; private set; }
    }
}
