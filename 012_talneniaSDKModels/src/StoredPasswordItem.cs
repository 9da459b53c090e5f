/*
 * Turns one found stored-login entry into a problem item whose kind, target, account name and note
 * come from the wrapped result object. The constructor only hands the raw item to the base class.
 * The fields are filled later, when Deserialize is called, so they stay null until then. Because
 * the setters are private, Deserialize is the only place these values change.
 */
#pragma warning disable 1591

namespace talnenia.SDKModels
{
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using talnenia.SDK.Interop;
    using Microsoft.Practices.Prism.ViewModel;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Describes a stored password which mamy be malicious and may need to be removed.
    /// </summary>
    public class StoredPasswordItem : BaseProblemItem
    {
        /// <summary>
        /// Gets  a value indicating the type of stored password.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public Nullable<int> Type { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Gets the target DNS address (web page or dialog entry) associated with the stored password.
        /// </summary>
        /// <value>
        /// The target.
        /// </value>
        public String Target { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Gets the username stored in this entry.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public String UserName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Gets any user comment stored in this entry.
        /// </summary>
        /// <value>
        /// The comment.
        /// </value>
        public String Comment { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="StoredPasswordItem"/> class.
        /// </summary>
        /// <param name="item">The item.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StoredPasswordItem(object item)
            : base(item)
        {
        }

        /// <summary>
        /// Deserializes this item from wire into this .Net object instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Deserialize()
        {
            // The base class's deserialization runs first, before this item's own fields are read
            // from RawData.
            base.Deserialize();
            // When RawData is not a JObject, all four properties stay null and ItemsFound is left
            // unchanged.
            if (RawData is JObject)
            {
                // The values are read by member name from RawData. The account name comes from a
                // member spelled Username, not UserName.
                Type = RawData.Type;
                Target = RawData.Target;
                UserName = RawData.Username;
                Comment = RawData.Comment;
                // Each entry stands for exactly one found problem, so the count is set to 1.
                ItemsFound=1;
            }
        }
    }
}

#pragma warning restore 1591
