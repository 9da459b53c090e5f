/*
 * Parses an entitlement response, either from JSON text or from an already built message, and
 * indexes its entitlements by feature ID. Callers can then test whether a feature is present, read
 * its value as text, or fetch the whole entitlement. Both constructors build the same dictionary
 * once, and later lookups only read it. A feature absent from the response gives false, an empty
 * string or null rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using talnenia.EntitlementDefinitions.Entitlements;
using Newtonsoft.Json.Linq;

namespace talnenia.Controller.EntitlementLib
{
    public class EntitlementClerk: IEntitlementClerk
    {

        /// <summary>
        /// Built from EntitlementResponse.Entitlements in the constructor; ToDictionary throws
        /// ArgumentException if two entries share a FeatureID, so a response with duplicate
        /// features fails construction.
        /// </summary>
        private IDictionary<EntitlementFeatureType, Entitlement> _featureDictionary;
        private EntitlementResponseMessage _entitlementResponse;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public EntitlementClerk(String jsonResponse)
        {

            //берем json и по нему создаем обьект типа EntitlementResponse
            EntitlementResponse = JObject.Parse(jsonResponse).ToObject<EntitlementResponseMessage>();
           //заполнение полей и их увязка между собой, id этого эталона и все его характеристики.
            _featureDictionary = EntitlementResponse.Entitlements.Select(e => new Entitlement(e)).ToDictionary(e => e.FeatureID, e => e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EntitlementClerk(EntitlementResponseMessage entitlementResponse)
        {
            EntitlementResponse = entitlementResponse;
            // Same indexing as the JSON constructor, applied to a message the caller already
            // holds.
            _featureDictionary = entitlementResponse.Entitlements.Select(e => new Entitlement(e)).ToDictionary(e => e.FeatureID, e => e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool FeatureEntitlementExists(EntitlementFeatureType entitlementID)
        {
            return _featureDictionary.ContainsKey(entitlementID);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetFeatureEntitlement(EntitlementFeatureType entitlementID)
        {
            // A feature not in the dictionary leaves this as string.Empty, so callers cannot tell
            // a missing feature from one whose value prints as empty.
            string value = string.Empty;
            Entitlement entitlement = null;
            _featureDictionary.TryGetValue(entitlementID, out entitlement);

            if (entitlement != null)
            {
                // The cast to object makes ToString dispatch on the value's runtime type.
                value = ((object)entitlement.Value).ToString();
            }

            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Entitlement GetEntitlement(EntitlementFeatureType entitlementID)
        {
            Entitlement entitlement = null;

            // The indexer throws KeyNotFoundException for an absent feature; catching it gives
            // callers null, the same result GetFeatureEntitlement reaches through TryGetValue.
            try
            {
                entitlement = _featureDictionary[entitlementID];
            }
            catch (KeyNotFoundException)
            {
                entitlement = null;
            }

            return entitlement;
        }

        public EntitlementResponseMessage EntitlementResponse
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _entitlementResponse; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _entitlementResponse = value; }
        }
    }
}
