/*
 * Manager singleton for remote notifications whose enable, pause, disable and extra-message
 * handlers all have empty bodies, so it performs no work.
 */
using UnityEngine;
using TelneDor.Core;

namespace TelneDor.Services.RemoteNitification
{
    public class RemoteNotificationManager : Manager<RemoteNotificationManager>
    {
        void OnEnable()
        {
        }

        void OnApplicationPause(bool pause)
        {
        }

        void OnDisable()
        {
        }

        private void GetMessageFromExtra()
        {
        }
    }
}
