/*
 * Holds the figures for one scan category, read from a JSON object at construction and exposed as
 * bindable properties. The constructor stores the raw object and calls Deserialize, which copies
 * each value it finds into the properties and formats the three byte totals into display strings.
 * Once CleanupRawData drops the raw object, the properties keep their values but ToString returns
 * an empty string. Only IsSelected raises a change notification. It also calls the tool-result
 * selection delegate, so a listener learns when the user ticks or unticks the category.
 */
namespace talnenia.SDKModels
{
    using talnenia.Controller;
    using talnenia.SDK.Interop;
    using Microsoft.Practices.Prism.ViewModel;
    using Newtonsoft.Json.Linq;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Inherits RaisePropertyChanged from Prism's NotificationObject. Only the IsSelected setter
    /// uses it, so a WPF binding to any other property shows the value it held when first read.
    /// </summary>
    public class BaseProblemItem : NotificationObject
    {
        /// <summary>
        /// Deserialize never sets the tool id or tool name; whoever creates the item has to assign
        /// them.
        /// </summary>
        private ToolEnum toolId;
        private string toolName;
        private string description;
        private long itemsFound;
        private long spaceOccupied;
        private long healthScore;
        /// <summary>
        /// The formatted size strings are set once in Deserialize, right after their number.
        /// Assigning SpaceOccupied, SpaceFreed or SpaceSkipped later leaves the matching string
        /// stale.
        /// </summary>
        private string spaceOccupiedString;
        private long itemsRemoved;
        private long spaceFreed;
        private string spaceFreedFmt;
        private long itemsSkipped;
        private long spaceSkipped;
        private string spaceSkippedFmt;
        private string displayName;
        private string shortName;
        /// <summary>
        /// The IsSelected setter calls this delegate whenever the selection actually changes.
        /// </summary>
        private ToolResultSelectionHandler toolResultSelectionHandle;
        private ListItemSelectionHandler listItemSelectionHandle;
        private string verb;
        private bool isSelected;
        /// <summary>
        /// Declared dynamic, so member reads on it are resolved at run time against the JSON
        /// object. It stays referenced until CleanupRawData clears it.
        /// </summary>
        internal dynamic RawData;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BaseProblemItem(object item)
        {
            // Must be assigned before Deserialize, which does nothing unless this field holds a
            // JObject.
            this.RawData = item;
            // Deserialize is virtual, so a subclass override runs here, before the subclass
            // constructor body has run.
            this.Deserialize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Deserialize()
        {
            // If any read or conversion throws, every assignment after it is skipped and the
            // values already set are kept. No error reaches the caller, so a partly filled item is
            // still constructed.
            try
            {
                // Any input that is not a JObject, null included, leaves every field at its
                // default and IsSelected false.
                if (this.RawData is JObject)
                {
                    // Runs first. During construction this changes IsSelected from false to true
                    // and raises PropertyChanged. The selection delegate is still null at that
                    // point, so no listener is called.
                    this.IsSelected = true;
                    // Each block assigns only when the member read is a JValue. The conversion to
                    // the property's type happens at run time, so a value that cannot convert
                    // throws into the catch below.
                    if (this.RawData.__value is JValue)
                    {
                        this.Verb = this.RawData.__value;
                    }
                    if (this.RawData.__value is JValue)
                    {
                        // Writes the backing field directly, so an override of the virtual
                        // DisplayName setter is not called here.
                        this.displayName = this.RawData.__value;
                    }
                    if (this.RawData.__value is JValue)
                    {
                        this.Description = this.RawData.__value;
                    }
                    if (this.RawData.__value is JValue)
                    {
                        this.ShortName = this.RawData.__value;
                    }
                    if (this.RawData.__value is JValue)
                    {
                        this.ItemsFound = this.RawData.__value;
                    }
                    if (this.RawData.__value is JValue)
                    {
                        this.SpaceOccupied = this.RawData.__value;
                        // Formats the byte count just assigned, so the number and its string agree
                        // at the end of Deserialize.
                        this.SpaceOccupiedString = Utils.FormatBytes(new long?(this.SpaceOccupied));
                    }
                    if (this.RawData.__value is JValue)
                    {
                        this.ItemsRemoved = this.RawData.__value;
                    }
                    if (this.RawData.__value is JValue)
                    {
                        this.SpaceFreed = this.RawData.__value;
                        // Same pairing as the occupied size: number first, then its formatted
                        // string from that number.
                        this.SpaceFreedFmt = Utils.FormatBytes(new long?(this.SpaceFreed));
                    }
                    if (this.RawData.__value is JValue)
                    {
                        this.ItemsSkipped = this.RawData.__value;
                    }
                    if (this.RawData.__value is JValue)
                    {
                        this.SpaceSkipped = this.RawData.__value;
                        // Same pattern for the skipped size; the formatted string is derived from
                        // the value stored just above.
                        this.SpaceSkippedFmt = Utils.FormatBytes(new long?(this.SpaceSkipped));
                    }
                    if (this.RawData.__value is JValue)
                    {
                        this.HealthScore = this.RawData.__value;
                    }
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Returns empty after CleanupRawData, because a null raw object fails this type test.
            if (this.RawData is JObject)
            {
                // Newtonsoft's JObject.ToString produces indented JSON text of the whole raw
                // object.
                string text = this.RawData.ToString();
                return text;
            }
            return string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void CleanupRawData()
        {
            // Only the raw JSON is released; every property keeps its value. A later Deserialize
            // call does nothing, and ToString returns an empty string.
            this.RawData = null;
        }

        /// <summary>The engine's name of the problem this item reports (its ProblemID field); items of tools that name none leave it null.</summary>
        public string ProblemID { get; protected set; }

        public ToolEnum ToolID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.toolId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.toolId = value;
            }
        }

        public string ToolName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.toolName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.toolName = value;
            }
        }

        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.description;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.description = value;
            }
        }

        public long ItemsFound
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.itemsFound;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.itemsFound = value;
            }
        }

        public long SpaceOccupied
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.spaceOccupied;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.spaceOccupied = value;
            }
        }

        public long HealthScore
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.healthScore;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.healthScore = value;
            }
        }

        public string SpaceOccupiedString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.spaceOccupiedString;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.spaceOccupiedString = value;
            }
        }

        public long ItemsRemoved
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.itemsRemoved;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.itemsRemoved = value;
            }
        }

        public long SpaceFreed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.spaceFreed;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.spaceFreed = value;
            }
        }

        public string SpaceFreedFmt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.spaceFreedFmt;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.spaceFreedFmt = value;
            }
        }

        public long ItemsSkipped
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.itemsSkipped;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.itemsSkipped = value;
            }
        }

        public long SpaceSkipped
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.spaceSkipped;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.spaceSkipped = value;
            }
        }

        public string SpaceSkippedFmt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.spaceSkippedFmt;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.spaceSkippedFmt = value;
            }
        }

        public virtual string DisplayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.displayName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.displayName = value;
            }
        }

        public virtual string ShortName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.shortName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.shortName = value;
            }
        }

        public virtual string ItemsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Built from ItemsFound on every read, so it always matches the current count, for
                // example 1234 gives "1234".
                return this.ItemsFound.ToString();
            }
        }

        public virtual string TotalSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Formatted again on every read, so unlike SpaceOccupiedString it follows later
                // changes to SpaceOccupied.
                return Utils.FormatBytes(new long?(this.SpaceOccupied));
            }
        }

        public ToolResultSelectionHandler ToolResultSelectionHandle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.toolResultSelectionHandle;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.toolResultSelectionHandle = value;
            }
        }

        public ListItemSelectionHandler ListItemSelectionHandle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.listItemSelectionHandle;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.listItemSelectionHandle = value;
            }
        }

        public string Verb
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.verb;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.verb = value;
            }
        }

        public virtual bool IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isSelected;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigning the value already held does nothing: no notification and no delegate
                // call. This keeps repeated assignments from reaching listeners twice.
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    // Prism takes the property name from the lambda, so bindings on IsSelected
                    // refresh.
                    base.RaisePropertyChanged<bool>(() => this.IsSelected);
                    if (this.ToolResultSelectionHandle != null)
                    {
                        // Called after the field and the notification, with the item and its new
                        // state. The listener therefore reads the updated IsSelected if it queries
                        // the item.
                        this.ToolResultSelectionHandle(this, value);
                    }
                }
            }
        }
    }
}
