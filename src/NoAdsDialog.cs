/*
 * Shows and hides the remove-ads dialog, filling its labels from L on each Show. Once the
 * remove-ads product is owned, the purchase button reads "Thank you!". A completed remove-ads
 * purchase also sends an analytics event and hides the banner.
 */
using HyperCasual.Ads;
using HyperCasual.Analytics;
using HyperCasual.Store.Purchase;
using UnityEngine;
using UnityEngine.UI;

public class NoAdsDialog : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private Text purchaseButtonText;

    [SerializeField]
    private Text restoreButtonText;

    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text description;

    public void Show()
    {
        UpdatePremiumUI();
        canvasGroup.Show();
        titleText.text = L.Loc(5);
        description.text = L.Loc(6);
        restoreButtonText.text = L.Loc(7);
    }

    public void Hide()
    {
        canvasGroup.Hide();
    }
    public void OnPurchaseComplete(ProductInfo productInfo)
    {
        UpdatePremiumUI();

        // Any other product id only refreshes the button text.
        if (productInfo.UnityProductId =="com.torravan.slingjump.removeads")
        {
            AnalyticsManager.Instance.SendEvent(new EventKey("PurchaseComplete"));
            HyperCasual.SettingsObject<AdManager>.Instance.HideBanner();
        }
    }

    private void UpdatePremiumUI()
    {
        bool owned = Singletons.Instance.HasRemoveAdsProduct;
        if (owned)
        {
            purchaseButtonText.text = "Thank you!";
        }
    }
}
