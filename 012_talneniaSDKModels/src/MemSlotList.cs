/*
 * Builds a list of memory-slot entries, wrapping each JSON array element in its own item.
 */
namespace talnenia.SDKModels
{
    using Newtonsoft.Json.Linq;
    using System.Collections.Generic;

    public class MemSlotList : List<MemSlotItem>
    {
        public MemSlotList(object slots)
        {
            // Input that is not a JArray, null included, yields an empty list rather than
            // throwing.
            if (slots is JArray)
            {
                foreach (var c in (slots as JArray))
                {
                    Add(new MemSlotItem(c));
                }
            }
        }
    }
}
