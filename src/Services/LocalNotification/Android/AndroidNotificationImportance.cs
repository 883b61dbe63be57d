/*
 * Android notification importance levels: None through Max are 0 to 5, and Unspecified is -1000.
 */
namespace TelneDor.Services.LocalNotification.Android
{
    public enum AndroidNotificationImportance
    {
        Unspecified = -1000,
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
        Max = 5,
    }
}
