/*
 * Turns the raw restore check into findings: base items first, then one RestorePointItem per entry
 * in Results.
 */
using System.Xml.XPath;
using System.Runtime.CompilerServices;
 
 
namespace talnenia.SDKModels
{
    public class SystemRestoreToolResult : ToolResultModelBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SystemRestoreToolResult(object RawResult)
            : base(RawResult)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DeserializeItems()
        {
            base.DeserializeItems();

            // A null Results leaves Items as the base call left it.
            if (RawData.Results == null)
                return;

            // Each entry is typed dynamic, so the RestorePointItem constructor is bound at
            // runtime.
            foreach (dynamic c in RawData.Results)
            {
                Items.Add(new RestorePointItem(c));
            }
        }
    }
}
