/*
 * Reads one startup task's details from JSON after the base class has done its own reading.
 * Deserialize calls the base first, then fills the properties only when RawData is a JObject,
 * with path also copied into FileName. Any exception is logged at low priority and not rethrown,
 * so fields already set keep their values.
 */
using talnenia.Common;
using Microsoft.Practices.Prism.Logging;
using Newtonsoft.Json.Linq;
using System;

namespace talnenia.SDKModels
{
    public class StartupTaskItem : StartupItemBase
    {
        public string Author
        {
            get;
            private set;
        }

        public string Created
        {
            get;
            private set;
        }

        public string Path
        {
            get;
            private set;
        }

        public string Source
        {
            get;
            private set;
        }

        //
        // 요약:
        //     버전 문자열
        public string Version
        {
            get;
            private set;
        }

        public StartupTaskItem(Object item)
            : base(item)
        {

        }

        public override void Deserialize()
        {
            base.Deserialize();

            try
            {
                if (RawData is JObject)
                {
                    // The bool cast throws if "enabled" is missing or null, which skips every
                    // later field; the string casts give null for missing keys instead.
                    Enabled = (bool)RawData["enabled"];
                    Author = (string)RawData["author"];
                    Created = (string)RawData["created"];
                    Path = (string)RawData["path"];
                    FileName = Path;
                    Source = (string)RawData["source"];
                    Version = (string)RawData["version"];
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Microsoft.Practices.Prism.Logging.Category.Exception, Priority.Low, true);
            }
        }

    }
}
