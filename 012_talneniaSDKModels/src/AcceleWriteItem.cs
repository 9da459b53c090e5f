/*
 * Fills drive status properties from the engine item's custom JSON, after the base class has
 * deserialized it; when the custom data is not a JSON object, nothing here is set.
 */
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class AcceleWriteItem : BaseProblemItem
    {
        public string Drive { get; private set; }
        public bool? IsSystemDrive { get; private set; }
        public bool? Enabled { get; private set; }
        public long? FragmentsPrevented { get; private set; }

        public AcceleWriteItem(object item) : base(item)
        {
        }

        public override void Deserialize()
        {
            base.Deserialize();

            if (RawData is JObject)
            {
                IsSystemDrive = (bool)RawData.IsSystemDrive;
                Enabled = (bool)RawData.Enabled;
                // FragmentsPrevented is assigned only when the token is a plain JSON value, so an
                // absent or non-scalar entry leaves it unchanged.
                if (RawData.FragmentsPrevented is JValue)
                {
                    FragmentsPrevented = RawData.FragmentsPrevented;
                }
                Drive = RawData.Drive;
                ProblemID = RawData.ProblemID;
            }
        }
    }
}
