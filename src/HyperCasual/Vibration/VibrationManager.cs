/*
 * Plays a haptic impact by sending the enum member's name, such as "ImpactMedium", to the
 * vibration device. Renaming a member changes the string that is sent.
 */
namespace HyperCasual.Vibration
{
    /// <summary>
    /// Plays the device's haptic impacts.
    /// </summary>
    public class VibrationManager : SettingsObject<VibrationManager>
    {
        public enum VibrationType
        {
            ImpactLight,
            ImpactMedium,
            ImpactHeavy,
        }

        public void Vibrate(VibrationType type)
        {
            VibrationDevice.Impact(type.ToString());
        }
    }
}
