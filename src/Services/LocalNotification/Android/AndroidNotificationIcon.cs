/*
 * Names twenty Android notification icon choices; implicit values run from Bell at 0 to Wrench at
 * 19.
 */
namespace TelneDor.Services.LocalNotification.Android
{
    public enum AndroidNotificationIcon
    {
        Bell,
        Biohazard,
        Clock,
        Cloud,
        Coin,
        Crown,
        Diamond,
        Dollar,
        Event,
        Gear,
        Heart,
        Message,
        Power,
        Return,
        Save,
        Search,
        Skull,
        Star,
        Sync,
        Wrench,
    }
}
