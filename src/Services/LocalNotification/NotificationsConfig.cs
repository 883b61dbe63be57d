/*
 * Serializable switches for all notifications, push, local and retention, plus retention day
 * values and a list of retention notifications.
 */
using UnityEngine;
using System;

namespace TelneDor.Services.LocalNotification
{
    [Serializable]
    public class NotificationsConfig
    {
        public bool enable = true;
        public bool pushEnable = true;
        public bool localEnable = true;
        public bool retentionEnable = true;
        public int[] retentionDays = { 1, 2, 3, 4, 5,6,7,8 };
        public GameNotification[] retentionNotifications;
    }
}
