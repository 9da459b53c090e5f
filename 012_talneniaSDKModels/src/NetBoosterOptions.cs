/*
 * Options with no fields of their own; deserialization only reads the shared RepairCredit value
 * through the base class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class NetBoosterOptions : ToolOptionsBase
    {
        public NetBoosterOptions(object options) : base(options) { }

        public override void Deserialize()
        {
            base.Deserialize();
        }
    }
}
