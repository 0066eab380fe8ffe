// Stands in for the device's haptic engine: it records the impacts it is asked for.
public static class VibrationDevice
{
    public static int Count { get; private set; }

    public static string LastImpact { get; private set; }

    public static void Impact(string style)
    {
        Count++;
        LastImpact = style;
    }
}
