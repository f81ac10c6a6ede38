// Stand-in for Unity IAP (namespace UnityEngine.Purchasing). A plain stand-in written from the callers in src
// (IAPItem), not recalled from the package's source. For now only ProductType; the store comes later.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }
}
