/*
 * Lists Android scheduling modes: inexact, exact, or exact and allowed while idle.
 */
namespace TelneDor.Services.LocalNotification.Android
{
    public enum AndroidNotificationExecuteMode
    {
        Inexact,
        Exact,
        ExactAndAllowWhileIdle,
    }
}
