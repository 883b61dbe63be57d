/*
 * No-op ISettingPresenter: it never reports rejected notifications, and Present does nothing.
 */
using TelneDor.Services.LocalNotification.Interface;
using UnityEngine;

namespace TelneDor.Services.LocalNotification
{
    public class NullSettingPresenter : ISettingPresenter
    {
        public bool HasRejectedNotifications()
        {
            return false;
        }

        public void Present()
        {
        }
    }
}
