using UnityEngine;

// Stands in for the app store's review prompt: showing it prints it.
public static class StoreReview
{
    public static bool IsAvailable
    {
        get { return true; }
    }

    /// <summary>
    /// Returns whether the prompt was shown.
    /// </summary>
    public static bool RequestReview()
    {
        Debug.Log("[store] review prompt shown");
        return true;
    }
}
