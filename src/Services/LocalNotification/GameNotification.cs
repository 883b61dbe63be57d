/*
 * Serializable notification payload with message, title and analytics id; the fire date is
 * excluded from serialization, and Validate returns the instance unchanged.
 */
using System;
using UnityEngine;

namespace TelneDor.Services.LocalNotification
{
    [Serializable]
    public class GameNotification
    {
        public string message;
        public string title;
        public string analyticsId;
        [NonSerialized]
        public DateTime fireUTCDate;

        public GameNotification Validate()
        {
            return this;
        }
    }
}
