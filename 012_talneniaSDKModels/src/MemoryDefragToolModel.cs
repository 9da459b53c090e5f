/*
 * Wraps a raw tool result in the typed MemoryDefragToolResult model, and offers a typed
 * PerformAction that forwards to the base overload and casts its return.
 */
using System.Runtime.CompilerServices;

namespace talnenia.SDKModels
{
    public class MemoryDefragToolModel : ToolModelBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemoryDefragToolModel(object toolResult) : base(toolResult)
        {
            AFADBNNFGIEMJAKJOKMJKAPFINHAKFPMJDMH.GILDHMPEPAMPHDJCMAAJNJHADJEFCPMEHEPD.AFDFBFGGIJMBEAPLFKFEAMIJFKLICJCAKPBP();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override ToolResultModelBase GetResultModel(object RawResult)
        {
            // Each call wraps the given raw object in a new result instance; nothing is cached.
            return new MemoryDefragToolResult(RawResult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemoryDefragToolResult PerformAction(talnenia.SDK.Interop.ActionEnum action, string Profile, bool SaveResult)
        {
            // The cast throws InvalidCastException if the base overload returns another result
            // type.
            return (MemoryDefragToolResult)this.PerformAction(action, Profile, SaveResult, "");
        }
    }
}
