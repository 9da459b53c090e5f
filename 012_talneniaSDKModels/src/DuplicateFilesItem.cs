/*
 * Fills a duplicate-file entry from the JSON data kept by the base class: after the base
 * deserializes, the file name, folder, size and time stamp are read dynamically, and the item is
 * left unselected.
 */
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class DuplicateFilesItem : BaseProblemItem
    {
        public DuplicateFilesItem(object item)
            : base(item)
        {
        }

        public string FileName { get; private set; }

        public string Folder { get; private set; }

        public long Size { get; set; }

        public System.DateTime TimeStamp { get; private set; }

        public override void Deserialize()
        {
            base.Deserialize();

            // If the data is not a JObject, these properties stay unset.
            if (RawData is JObject)
            {
                FileName = (RawData as dynamic).FileName;

                Folder = (RawData as dynamic).Folder;

                Size = (RawData as dynamic).Size;
                TimeStamp = (RawData as dynamic).TimeStamp;
                IsSelected = false;
            }
        }
    }
}
