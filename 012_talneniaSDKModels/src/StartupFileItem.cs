/*
 * Models a file-backed startup entry: the base class handles construction and general loading, and
 * this type adds two nullable flags, with FileExists read from the "Path" entry after the base
 * pass and IsRunning left for callers to assign.
 */
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace talnenia.SDKModels
{
    public class StartupFileItem : StartupItemBase
    {
        /// <summary>
        /// Stays null until Deserialize finds a JValue under "Path"; only this class writes it.
        /// </summary>
        private bool? fileExists;
        private bool? isRunning;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StartupFileItem(object item)
                : base(item)
        {
        }

        public bool? FileExists
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return fileExists;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                fileExists = value;
            }
        }

        /// <summary>
        /// Never set by this class, so it stays null until a caller assigns it.
        /// </summary>
        public bool? IsRunning
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isRunning;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isRunning = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Deserialize()
        {
            // The base pass runs first, so its data is loaded before the file flag is set.
            base.Deserialize();
            // If the data is not a JObject, or "Path" is missing or not a JValue, FileExists keeps
            // its earlier value.
            if (RawData is JObject && (RawData as JObject)["Path"] is JValue)
            {
                FileExists = System.IO.File.Exists((string)(RawData as JObject)["Path"]);
            }
        }
    }
}
