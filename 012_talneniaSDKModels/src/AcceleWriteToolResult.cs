/*
 * Turns a tool's raw scan result into typed fields for the fragment counts and the driver's
 * installed and enabled state, and turns its data array into problem items. The constructor reads
 * the scalar fields through the base class's RawResult and copies a field only when it is a
 * JValue. DeserializeItems fills Items as a separate step, after the base class's own processing.
 */
using Newtonsoft.Json;
using Microsoft.Practices.Prism;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace talnenia.SDKModels
{
    public class AcceleWriteToolResult : ToolResultModelBase
    {
        /// <summary>
        /// Both counts stay null when the raw field is missing or is not a JSON scalar.
        /// </summary>
        private long? fragmentsPreventedSinceReset;
        private long? fragmentsPreventedSinceInstall;
        /// <summary>
        /// Unlike the counts, both driver flags are always set to true or false by the end of the
        /// constructor, because their setters are private.
        /// </summary>
        private bool? isDriverEnabled;
        private bool? isDriverInstalled;
        public long? FragmentsPreventedSinceReset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return fragmentsPreventedSinceReset;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                fragmentsPreventedSinceReset = value;
            }
        }

        public long? FragmentsPreventedSinceInstall
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return fragmentsPreventedSinceInstall;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                fragmentsPreventedSinceInstall = value;
            }
        }

        public bool? IsDriverEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isDriverEnabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                isDriverEnabled = value;
            }
        }

        public bool? IsDriverInstalled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isDriverInstalled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                isDriverInstalled = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AcceleWriteToolResult(object RawResult) : base(RawResult)
        {
            // The JValue test skips fields that are absent or hold a JSON object or array, so
            // those leave the count unset, as does an empty record (no raw data).
            if (this.RawData?.FragmentsPreventedSinceReset is JValue)
            {
                FragmentsPreventedSinceReset = this.RawData.FragmentsPreventedSinceReset;
            }
            if (this.RawData?.FragmentsPreventedSinceInstall is JValue)
            {
                FragmentsPreventedSinceInstall = this.RawData.FragmentsPreventedSinceInstall;
            }
            // Defaults to false first, so a missing State reads as disabled rather than unknown.
            IsDriverEnabled = false;
            if (this.RawData?.State is JValue)
            {
                IsDriverEnabled = (bool)this.RawData.State;
            }
            IsDriverInstalled = false;
            if (this.RawData?.Installed is JValue)
            {
                IsDriverInstalled = (bool)this.RawData.Installed;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DeserializeItems()
        {
            base.DeserializeItems();
            // Items are built only when data is a JSON array; any other shape adds nothing here.
            if (RawData.data is JArray)
            {
                foreach (var acceleWriteData in RawData.data)
                {
                    // Each array element is handed unchanged to AcceleWriteItem, so a
                    // three-element array adds three items.
                    this.Items.Add(new AcceleWriteItem(acceleWriteData));
                }
            }
        }
    }
}
