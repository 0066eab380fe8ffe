using UnityEngine;
using UnityEngine.Events;

namespace HyperCasual.Store.Purchase
{
    /// <summary>
    /// A store button: buys its product or restores purchases, and reports each completed or
    /// restored product.
    /// </summary>
    public class PurchaseButton : MonoBehaviour
    {
        [SerializeField]
        private string productId = PurchaseManager.RemoveAdsProductId;

        public UnityEvent<ProductInfo> OnPurchaseComplete = new UnityEvent<ProductInfo>();

        public void Purchase()
        {
            PurchaseManager.Instance.Purchase(productId, OnPurchaseComplete.Invoke);
        }

        public void Restore()
        {
            PurchaseManager.Instance.Restore(OnPurchaseComplete.Invoke);
        }
    }
}
