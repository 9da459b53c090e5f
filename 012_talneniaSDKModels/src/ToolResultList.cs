
using talnenia.SDK.Interop;
using System.Collections.ObjectModel;

namespace talnenia.SDKModels
{
    public sealed class ToolResultList : ObservableCollection<ToolResultModelBase>
    {
        public ToolResultModelBase this[ToolEnum toolID]
        {
            get
            {
                foreach (ToolResultModelBase tool in this.Items)
                {
                    if (tool != null)
                    {
                        if (tool.ToolID == toolID)
                        {
                            return tool;
                        }
                    }
                }
                return null;
            }
        }
    }
}
