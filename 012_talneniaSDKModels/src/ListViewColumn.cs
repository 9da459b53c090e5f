/*
 * The columns a result shows in a list view: a header and the item property each column binds.
 */
using System.Collections.Generic;

namespace talnenia.SDKModels
{
    public class ListViewColumn
    {
        public string Header { get; set; }
        public string DataField { get; set; }
    }

    public class ListViewColumnList : List<ListViewColumn>
    {
    }
}
