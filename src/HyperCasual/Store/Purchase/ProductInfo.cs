namespace HyperCasual.Store.Purchase
{
    /// <summary>
    /// A product the store has sold or restored.
    /// </summary>
    public class ProductInfo
    {
        public ProductInfo(string unityProductId)
        {
            UnityProductId = unityProductId;
        }

        public string UnityProductId { get; private set; }
    }
}
