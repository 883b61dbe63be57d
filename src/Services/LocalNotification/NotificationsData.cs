/*
 * Lazily loaded singleton of ModuleData holding the notifications config and push credentials; the
 * first Data access loads it by type, and later accesses reuse that cached instance.
 */
using UnityEngine;

namespace TelneDor.Services.LocalNotification
{
    public class NotificationsData : ModuleData
    {
        #region singleton

        private static NotificationsData m_data;

        public static NotificationsData Data
        {
            get
            {
                if (m_data == null)
                {
                    m_data = Load<NotificationsData>();
                }
                return m_data;
            }
        }

        #endregion

        public NotificationsConfig Config;

        [Header("Push notification")]
        public string ProjectId;
        public string GoogleCloudManagerAppId;
        public string PushAuthUser;
        public string PushAuthPass;

        protected override string Key { get { return "LTNotifications"; } }
        /// <summary>
        /// Hands the base class the Config field itself, so it reflects whatever Config holds at
        /// the moment of the call.
        /// </summary>
        protected override object configObject { get { return Config; } }
    }
}
