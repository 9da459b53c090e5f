/*
 * Reads a reboot-pending flag from a raw OS information result after the base fields are read; any
 * failure while reading is logged and not rethrown, so RebootPending then stays false.
 */
using Newtonsoft.Json.Linq;
using System;

namespace talnenia.SDKModels
{
    public class OSInfoToolResult : ToolResultModelBase
    {
        public bool RebootPending { get; private set; }
        public OSInfoToolResult(dynamic RawResult) : base((object)RawResult) { }

        public override void Deserialize()
        {
            base.Deserialize();
            try
            {
                if (RawData is JObject)
                {
                    // Only a JSON scalar is converted; a missing key or nested object leaves the
                    // flag false.
                    if (RawData["RebootPending"] is JValue)
                        RebootPending = RawData["RebootPending"];
                }
            }
            catch (Exception ex)
            {
                Logging.Log(Common.CommonUtil.GetCurrentMethodName(), ex, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Medium, true);
            }
        }
    }
}
