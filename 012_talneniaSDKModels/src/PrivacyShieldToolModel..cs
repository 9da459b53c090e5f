/*
 * Privacy tool model: raw results become PrivacyShieldToolResult, and the privacy action builds a
 * JSON option object from the settings given, sends it as text to the default profile and casts
 * the returned result.
 */
using talnenia.Common;
using talnenia.SDK.Interop;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class PrivacyShieldToolModel : ToolModelBase
    {
        public PrivacyShieldToolModel(object toolResult) : base(toolResult) { }

        internal override ToolResultModelBase GetResultModel(object RawResult)
        {
            return new PrivacyShieldToolResult(RawResult);
        }

        #region IToolModel
        public PrivacyShieldToolResult PerformAction(ActionEnum action, string Profile, bool SaveResult)
        {
            return (PrivacyShieldToolResult)PerformAction(action, Profile, SaveResult, "");
        }

        public PrivacyShieldToolResult PerformPrivacyShieldAction(ActionEnum action, bool? disable_wifisense, string smart_mode, bool? disable_telemetry, bool? disable_wudo, bool SaveResult)
        {
            // The privacy action always uses the default profile and takes no profile argument.
            string profile = ProfileEnum.Defaults.ToString();
            JObject toolOption = new JObject();
            // Null arguments are left out of the JSON, so only the settings the caller supplies
            // are sent.
            if (disable_telemetry != null)
                toolOption["disable_telemetry"] = disable_telemetry;
            if (disable_wifisense != null)
                toolOption["disable_wifisense"] = disable_wifisense;
            if (smart_mode != null)
                toolOption["smart_mode"] = smart_mode;
            // disable_wudo is inverted: passing true sends false under the disable_wudo key, and
            // false sends true.
            if (disable_wudo != null)
                toolOption["disable_wudo"] = !(bool)disable_wudo;
            return (PrivacyShieldToolResult)Profiles[profile].PerformAction(action, toolOption.ToString(), SaveResult);
        }
        #endregion
    }
}
