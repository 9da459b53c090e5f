/*
 * Builds a list of page-file entries from a JSON array, one entry per array element.
 */
namespace talnenia.SDKModels
{
    using Newtonsoft.Json.Linq;
    using System.Collections.Generic;

    public class PageFileList : List<PageFileItem>
    {
        public PageFileList(object files)
        {
            // Any input that is not a JArray, including null, leaves the list empty without error.
            if (files is JArray)
            {
                foreach (var c in (files as JArray))
                {
                    Add(new PageFileItem(c));
                }
            }
        }
    }
}
