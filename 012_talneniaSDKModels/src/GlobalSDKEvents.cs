/*
 * Process-wide notices from tool runs: an action becoming pending or finished, and an action that
 * did not run because Windows is updating.
 */
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public static class GlobalSDKEvents
    {
        public static event PendingActionHandler PendingActionEvent;
        public static event WindowsUpdatedHandler WindowsUpdatedEvent;

        public static void FirePendingActionEvent(ToolEnum toolId, ActionEnum action, bool pending)
        {
            PendingActionEvent?.Invoke(toolId, action, pending);
        }

        public static void FireWindowsUpdatedEvent(ToolEnum toolId)
        {
            WindowsUpdatedEvent?.Invoke(toolId);
        }
    }
}
