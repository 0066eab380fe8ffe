using System;
using System.Collections.Generic;

// Stands in for the app store's billing service. Every purchase is answered unpaid, a restore
// restores only what is owned: nothing, unless a test's own call marked a product owned.
public static class Billing
{
    private static readonly HashSet<string> owned = new HashSet<string>();

    public static void MarkOwnedForTest(string productId)
    {
        owned.Add(productId);
    }

    public static bool HasProduct(string productId)
    {
        return owned.Contains(productId);
    }

    /// <summary>
    /// Answers (paid, reason).
    /// </summary>
    public static void Purchase(string productId, Action<bool, string> onResult)
    {
        onResult(false, "unpaid");
    }

    public static void Restore(Action<string[]> onRestored)
    {
        onRestored(new List<string>(owned).ToArray());
    }
}
