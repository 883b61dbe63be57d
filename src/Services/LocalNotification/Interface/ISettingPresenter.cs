/*
 * Presents notification settings and reports whether notifications have been rejected.
 */
namespace TelneDor.Services.LocalNotification.Interface
{
    public interface ISettingPresenter
    {
        void Present();

        bool HasRejectedNotifications();
    }
}
