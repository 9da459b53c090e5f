/*
 * Reports, for one tool and one action, whether that action is now pending.
 */
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public delegate void PendingActionHandler(ToolEnum toolId, ActionEnum action, bool pending);
}
