/*
 * Defines a contract for looking up feature entitlements by EntitlementFeatureType and for holding
 * an entitlement response, plus a callback taking untyped message data.
 */
namespace talnenia.Controller.EntitlementLib
{
    using talnenia.EntitlementDefinitions.Entitlements;

    public delegate void ClientHandlerDelegate(object MessageData);

    public interface IEntitlementClerk
    {
        bool FeatureEntitlementExists(EntitlementFeatureType featureID);
        Entitlement GetEntitlement(EntitlementFeatureType entitlementID);
        string GetFeatureEntitlement(EntitlementFeatureType featureID);

        EntitlementResponseMessage EntitlementResponse { get; set; }
    }
}
