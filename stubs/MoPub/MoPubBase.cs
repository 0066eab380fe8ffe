// Stands in for the ad SDK's shared types: banner positions and the SDK's start settings.
public class MoPubBase
{
    public enum AdPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        Centered,
        BottomLeft,
        BottomCenter,
        BottomRight,
    }

    public class SdkConfiguration
    {
        public string AdUnitId;
    }
}
