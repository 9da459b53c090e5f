/*
 * Extends the base deserialization of a startup entry by reading the enabled and running flags and
 * the reference path from its JSON record; a failure is logged and leaves any later fields unset.
 */
using talnenia.Common;
using Microsoft.Practices.Prism.Logging;
using System;

namespace talnenia.SDKModels
{
    public class StartupFolderItem : StartupFileItem
    {
        public string Reference { get; private set; }

        public StartupFolderItem(object item) : base(item) { }

        public override void Deserialize()
        {
            base.Deserialize();

            try
            {
                if(RawData is Newtonsoft.Json.Linq.JObject)
                {
                    // A missing key returns null, which fails this check, so Enabled keeps its
                    // current value.
                    if (((Newtonsoft.Json.Linq.JObject)RawData)["enabled"] is Newtonsoft.Json.Linq.JValue)
                        Enabled = (bool)((dynamic)RawData)["enabled"];

                    if (((Newtonsoft.Json.Linq.JObject) RawData)["isRunning"] is Newtonsoft.Json.Linq.JValue)
                        IsRunning = (bool)((dynamic)RawData)["isRunning"];

                    // Unchecked: a missing key sets Reference to null.
                    Reference = ((dynamic)RawData)["reference"];
                }
            }
            catch(Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Microsoft.Practices.Prism.Logging.Category.Exception | Microsoft.Practices.Prism.Logging.Category.Debug, Priority.Low, true);
            }
        }
    }
}
