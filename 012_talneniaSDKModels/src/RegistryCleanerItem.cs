/*
 * Turns one registry cleaner finding into typed properties. The base class supplies RawData, and
 * Deserialize copies the hive, key name and description out of it when it is a JSON object, then
 * counts the finding as one item.
 */
using System;
using talnenia.SDK.Interop;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    /// <summary>
    /// A class representing the results of a Registry cleaner problem item
    /// </summary>
    public class RegistryCleanerItem : BaseProblemItem
    {

        /// <summary>
        /// The registry Hive the item is in
        /// </summary>
        public Int64 Root { get; private set; }
        /// <summary>
        /// The Keyname where the issue is
        /// </summary>
        public string KeyName { get; private set; }
        /// <summary>
        /// ValueName for issues where the entry is a value type, (null) otherwise
        /// </summary>
        public string ValueName { get; private set; }
        /// <summary>
        /// For registry string values, contains value type
        /// </summary>
        public string ValueData { get; private set; }

        public RegistryCleanerItem(object item) : base(item)
        {
        }

        public override void Deserialize()
        {

            base.Deserialize();
            // Base deserialization runs first, and any shape of RawData other than a JObject
            // leaves the properties below unassigned here.
            if (RawData is JObject)
            {
                Root = (long)RawData.Root;
                KeyName = (string)RawData.KeyName;
                Description = (string)RawData.Description;
                RegProblemType problemType = (RegProblemType)RawData.Type;
                // Each cleaner item stands for exactly one finding, so the count is fixed at 1
                // rather than read from the JSON.
                ItemsFound = 1;
            }
        }
    }
}
