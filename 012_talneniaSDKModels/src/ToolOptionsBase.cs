/*
 * Turns any options object into a JSON object, lets Deserialize copy values out of it, then drops
 * it, so subclasses must read everything while being constructed.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class ToolOptionsBase
    {
        protected internal object RawData;
        public int RepairCredit { get; set; }

        public ToolOptionsBase(object options)
        {
            RawData = JObject.FromObject(options);
            // Virtual call, so a subclass override runs here, before the subclass constructor
            // body.
            Deserialize();
            // After construction RawData is null, so a later Deserialize call reads nothing.
            RawData = null;
        }

        public virtual void Deserialize()
        {
            if (RawData is JObject)
            {
                if (((dynamic)RawData)["RepairCredit"] is JValue)
                    RepairCredit = ((dynamic)RawData)["RepairCredit"];
            }
        }
    }
}
