/*
 * Turns the native engine's progress callbacks into .NET events for one tool model. The engine
 * calls the explicit interface methods. Each one builds an args object from its parameters and
 * raises the matching private delegate, with the owning tool as sender, and does nothing when no
 * listener is attached. Custom data skips the events and goes straight to the tool. Cancellation
 * is a question: listeners set a flag on a shared args object, and the engine receives that flag
 * as the return value.
 */
using System;
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    /// <summary>
    /// Lets the native engine call back into this object through the sink interface.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    internal class ToolSink : IToolProgressSink
    {
        /// <summary>
        /// Used as the sender of every event and as the receiver of custom data. It is set once in
        /// the constructor and never checked for null.
        /// </summary>
        private ToolModelBase _tool;

        internal ToolSink(ToolModelBase tool)
        {
            _tool = tool;
        }

        /// <summary>
        /// These are private backing delegates. The internal events below only add and remove
        /// handlers, so only this class can raise them.
        /// </summary>
        private event ToolActionEventHandler ToolActionBeginHandler;
        private event ToolActionEventHandler ToolActionEndHandler;
        private event ToolProgressEventHandler ToolProgressHandler;
        private event ToolCancelEventHandler ToolCancelHandler;
        private event ToolResetCancelEventHandler ToolResetCancelHandler;
        private event ToolItemFoundEventHandler ToolItemFoundHandler;
        private event ToolCurrentPathEventHandler ToolCurrentPathHandler;

        internal event ToolActionEventHandler OnToolActionBegin
        {
            add { ToolActionBeginHandler += value; }
            remove { ToolActionBeginHandler -= value; }
        }

        internal event ToolActionEventHandler OnToolActionEnd
        {
            add { ToolActionEndHandler += value; }
            remove { ToolActionEndHandler -= value; }
        }

        internal event ToolProgressEventHandler OnToolProgress
        {
            add { ToolProgressHandler += value; }
            remove { ToolProgressHandler -= value; }
        }

        internal event ToolCancelEventHandler OnToolCancel
        {
            add { ToolCancelHandler += value; }
            remove { ToolCancelHandler -= value; }
        }

        internal event ToolResetCancelEventHandler OnToolResetCancel
        {
            add { ToolResetCancelHandler += value; }
            remove { ToolResetCancelHandler -= value; }
        }

        internal event ToolItemFoundEventHandler OnToolItemFound
        {
            add { ToolItemFoundHandler += value; }
            remove { ToolItemFoundHandler -= value; }
        }

        internal event ToolCurrentPathEventHandler OnToolCurrentPath
        {
            add { ToolCurrentPathHandler += value; }
            remove { ToolCurrentPathHandler -= value; }
        }

        void IToolProgressSink.ActionBegin(
            int Index,
            int Level,
            int ToolID,
            int Action,
            string Text)
        {
            if (ToolActionBeginHandler != null)
            {
                // The interface gives Level before ToolID, but the args constructor takes ToolID
                // before Level. Keep this order when editing.
                ToolActionBeginHandler(this._tool, new ActionEventArgs(Index, ToolID, Level, Action, Text));
            }
        }

        void IToolProgressSink.ActionEnd(int Index,
            int Level,
            int ToolID,
            int Action,
            string Text,
            int ErrorCode)
        {
            if (ToolActionEndHandler != null)
            {
                // ErrorCode is not passed into the args, so end listeners get the same fields as
                // begin listeners.
                ToolActionEndHandler(this._tool, new ActionEventArgs(Index, ToolID, Level, Action, Text));
            }
        }

        void IToolProgressSink.ActionProgress(int Index,
            int Level,
            int ToolID,
            int Action,
            int Completed,
            int Total,
            string Text,
            int Reserved)
        {
            if (ToolProgressHandler != null)
            {
                // Completed and Total are passed on unchanged and Reserved is dropped. No
                // percentage is computed here, so 30 of 120 reaches listeners as those two
                // numbers.
                ToolProgressHandler(this._tool, new ProgressEventArgs(Index, ToolID, Level, Action, Completed, Total, Text));
            }
        }

        void IToolProgressSink.CustomData(
            int Index,
            int Level,
            int ToolID,
            int Action,
            CustomDataType DataType,
            string Text)
        {
            // This is called whether or not any listener is attached.
            this._tool.OnCustomData(Index, ToolID, Level, Action, DataType, Text);
        }

        void IToolProgressSink.ItemFound(
            int Index,
            int Level,
            int ToolID,
            int Action,
            int ItemID,
            string ItemPath,
            int ErrorCode)
        {
            if (ToolItemFoundHandler != null)
            {
                // The last flag is always false for items reported here.
                ToolItemFoundHandler(this._tool, new ItemEventArgs(Index, ToolID, Level, Action, ItemID, ItemPath, ErrorCode, false));
            }
        }

        bool IToolProgressSink.QueryCancel(int Index,
            int Level,
            int ToolID)
        {
            // Defaults to false, so with no listener attached the engine is told to continue.
            bool cancel = false;
            if (ToolCancelHandler != null)
            {
                var cancelArg = new ToolCancelEventArg(Index, Level, ToolID);
                ToolCancelHandler(this._tool, cancelArg);
                // All handlers share one args object and run in order, so the value the last
                // handler leaves in Cancel is the one returned.
                cancel = cancelArg.Cancel;
            }
            return cancel;
        }

        void IToolProgressSink.ResetCancel(int Index,
            int Level,
            int ToolID)
        {
            if (ToolResetCancelHandler != null)
            {
                // This reuses the cancel args type, but any Cancel value a listener sets is
                // ignored.
                ToolResetCancelHandler(this._tool, new ToolCancelEventArg(Index, Level, ToolID));
            }
        }

        void IToolProgressSink.UpdatePath(int Index,
            int Level,
            int ToolID,
            string Text)
        {
            if (ToolCurrentPathHandler != null)
            {
                // As with the other args, ToolID comes before Level.
                ToolCurrentPathHandler(this._tool, new PathEventArgs(Index, ToolID, Level, Text));
            }
        }
    }
}
