/*
 * JSON body that UploadTuds posts with the Base64 definitions archive.
 */
namespace talnenia.SmartUpdater
{
    public class TUDModel
    {
        public string MACAddress { get; set; }
        public string Content { get; set; }
        public int SortOrder { get; set; }
    }
}
