// Stands in for the device's haptic engine: there is no motor here, so an impact does nothing.
public static class VibrationDevice
{
    public static void Impact(string style)
    {
    }
}
