/*
 * Wraps the system restore tool so that its raw results come back as SystemRestoreToolResult
 * objects. The typed PerformAction forwards to the base overload, and the base builds result
 * objects through GetResultModel.
 */
#pragma warning disable 1591

namespace talnenia.SDKModels
{
    using System;
    using System.Runtime.CompilerServices;
    using talnenia.SDK.Interop;

    /// <summary>
    /// Models the <see cref="SystemRestore"/> tool API
    /// </summary>
    public class SystemRestoreToolModel : ToolModelBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SystemRestoreToolModel(Object toolResult)
            : base(toolResult)
        {
        }

        /// <summary>
        /// Factory hook that the base class uses to wrap a raw result in this tool's result type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override ToolResultModelBase GetResultModel(object RawResult)
        {
            return new SystemRestoreToolResult(RawResult);
        }

        /// <summary>
        /// Performs this tool's action
        /// </summary>
        /// <param name="action">The action to perform.</param>
        /// <param name="Profile">The profile to use.</param>
        /// <param name="SaveResult">if set to <c>true</c> [save result].</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SystemRestoreToolResult PerformAction(ActionEnum action, String Profile, Boolean SaveResult)
        {
            // Passes an empty string as the fourth argument. The cast throws InvalidCastException
            // if the base returns any type other than SystemRestoreToolResult.
            return (SystemRestoreToolResult)PerformAction(action, Profile, SaveResult, "");
        }
    }
}

#pragma warning restore 1591
