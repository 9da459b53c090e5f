/*
 * Reads a reboot-pending flag from a raw OS information result after the base fields are read; any
 * failure while reading is logged and not rethrown, so RebootPending then stays false.
 */
using talnenia.TALNENIATrayService.Common;
using Newtonsoft.Json.Linq;
using System;

namespace talnenia.SDKModels
{
    public class OSInfoToolResult : ToolResultModelBase
    {
        public bool RebootPending { get; private set; }
        public OSInfoToolResult(dynamic RawResult) : base(RawResult) { }

        public override void Deserialize()
        {
            base.Deserialize();
            try
            {
                if (RawResult is JObject)
                {
                    // Only a JSON scalar is converted; a missing key or nested object leaves the
                    // flag false.
                    if (RawResult["RebootPending"] is JValue)
                        RebootPending = RawResult["RebootPending"];
                }
            }
            catch (Exception ex)
            {
                Logging.Log(Common.CommonUtil.GetCurrentMethodName(), ex, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Medium, true);
            }
        }
    }
}
