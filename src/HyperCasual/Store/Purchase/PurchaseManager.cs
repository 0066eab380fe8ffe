/*
 * Wraps the billing service. Purchase turns a paid result into a ProductInfo for the caller, and
 * Restore gives the caller one ProductInfo for each restored id.
 */
using System;
using UnityEngine;

namespace HyperCasual.Store.Purchase
{
    /// <summary>
    /// Purchases and restores through the app store's billing service.
    /// </summary>
    public class PurchaseManager
    {
        public const string RemoveAdsProductId = "com.torravan.slingjump.removeads";

        public static PurchaseManager Instance { get; } = new PurchaseManager();

        public bool HasProduct(string unityProductId)
        {
            return Billing.HasProduct(unityProductId);
        }

        public void Purchase(string unityProductId, Action<ProductInfo> onComplete)
        {
            Billing.Purchase(unityProductId, (paid, reason) =>
            {
                // An unpaid result is only logged and onComplete is not called, so a caller such
                // as PurchaseButton hears nothing about failures.
                if (paid)
                {
                    onComplete(new ProductInfo(unityProductId));
                }
                else
                {
                    Debug.LogWarning("Purchase failed: " + unityProductId + " " + reason);
                }
            });
        }

        public void Restore(Action<ProductInfo> onRestored)
        {
            Billing.Restore(ids =>
            {
                Debug.Log("Restored " + ids.Length + " purchases");
                // onRestored is called once per id, so an empty restore calls it zero times.
                foreach (var id in ids)
                {
                    onRestored(new ProductInfo(id));
                }
            });
        }
    }
}
