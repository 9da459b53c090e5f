/*
 * Builds typed problem items from a tool result's raw items after base deserialization, picking
 * the item class by tool ID.
 */
using System.Runtime.CompilerServices;

namespace talnenia.SDKModels
{
  public class WindowsCleanerSubToolResult : ToolResultModelBase
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public WindowsCleanerSubToolResult(object RawResult) : base(RawResult)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void DeserializeItems()
    {
      base.DeserializeItems();
      // With no tool ID in the raw data, no items are added.
      if (RawData.ToolID == null)
      {
        return;
      }
      foreach (dynamic current in RawData.Items)
      {
        // An item whose construction or add throws is skipped, and the loop continues with the
        // next one.
        try
        {
          BaseProblemItem item = null;
          // IDs 4030 and 4200 get their own item types; any other ID falls back to
          // WindowsCleanerItem.
          if ((int)this.ToolID == 4030)
          {
            item = new RecycleBinItem(current);
          }
          else
          {
            if ((int)this.ToolID == 4200)
            {
              item = new CertificateItem(current);
            }
            else
            {
              item = new WindowsCleanerItem(current);
            }
          }
          this.Items.Add(item);
        }
        catch
        {
        }
      }
    }
  }
}
