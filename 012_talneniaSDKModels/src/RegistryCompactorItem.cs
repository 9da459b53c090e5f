/*
 * Reads one registry hive's scan entry from JSON into typed values: the hive name, its current
 * size and compacted size in bytes, and its fragmentation percent. The constructor only hands the
 * dynamic item to the base class, and Deserialize then copies the JSON fields into read-only
 * properties.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    /// <summary>
    /// Registry item information
    /// </summary>
    public class RegistryCompactorItem : BaseProblemItem
    {
        /// <summary>
        /// Gets the size in bytes of the current hive
        /// </summary>
        public long? CurrentSize { get; private set; }
        
        /// <summary>
        /// Gets the name of the hive
        /// </summary>
        public string HiveName { get; private set; }
        
        /// <summary>
        /// Gets the size in bytes of the hive when compacted
        /// </summary>
        public long? ProspectiveSize { get; private set; }

        /// <summary>
        /// Gets the level of fragmentation as a percent
        /// </summary>
        public long? FragmentationPercent { get; private set; }
      
        /// <summary>
        /// Initializes a new instance of the RegistryCompactorItem class
        /// </summary>
        /// <param name="item"></param>
        public RegistryCompactorItem(dynamic item) : base((object)item)
        {
        }

        /// <summary>
        /// Deserialize the properties
        /// </summary>
        public override void Deserialize()
        {
            // The base deserialization runs before this class reads its own fields.
            base.Deserialize();
            // When the item is not a JObject, none of the four properties is assigned, so they
            // stay null.
            if (this.RawData is JObject) {
                // Dynamic member access on the JObject looks up these camelCase keys; a key that
                // is absent gives null, which leaves a nullable property null.
                CurrentSize = this.RawData.currentSize;
                HiveName = this.RawData.hiveName;
                ProspectiveSize = this.RawData.prospectiveSize;
                FragmentationPercent = this.RawData.fragmentationPercent;
            }
        }
    }
}
