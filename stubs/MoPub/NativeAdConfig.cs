// Stands in for the ad SDK's native-ad settings; this game shows no native ads, so there is
// nothing to set.
public static class NativeAdConfig
{
    public static void Set()
    {
    }
}
