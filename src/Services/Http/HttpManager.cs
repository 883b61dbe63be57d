/*
 * Posts a JSON gift notification to the push server, authorized with the push credentials from
 * NotificationsData. The call blocks, and failures are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using TelneDor.Core;
using TelneDor.Services.LocalNotification;
using UnityEngine;
using UnityEngine.Purchasing.MiniJSON;

namespace TelneDor.Services.Http
{
    /// <summary>
    /// The game's HTTP service: tells the push server that a friend got a gift or an ask.
    /// </summary>
    public class HttpManager : Manager<HttpManager>
    {
        /// <summary>
        /// Serialized, so the scene or JsonUtility can replace this default URL.
        /// </summary>
        [SerializeField]
        private string _pushServerURL = "https://push.example/notifications";

        public void SendGiftNotification(string friendId, string fromName, string type)
        {
            // Example: friendId "2", fromName "Ada", type "x" give
            // {"friendId":"2","fromName":"Ada","type":"x"}.
            var json = Json.Serialize(new Dictionary<string, object>
            {
                { "friendId", friendId },
                { "fromName", fromName },
                { "type", type }
            });
            var credentials = NotificationsData.Data.PushAuthUser + ":" + NotificationsData.Data.PushAuthPass;

            HttpWebRequest request = WebRequest.Create(_pushServerURL) as HttpWebRequest;
            request.Method = "POST";
            request.ContentType = "application/json";
            // Basic scheme: base64 of the UTF-8 of user:pass, so user a and pass b give YTpi.
            request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
            byte[] bytes = Encoding.UTF8.GetBytes(json);
            // The byte count, not the character count, set before the request stream opens.
            request.ContentLength = bytes.Length;
            try {
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                }

                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    StreamReader reader = new StreamReader(response.GetResponseStream());
                    Debug.Log("Gift notification sent :\n" + reader.ReadToEnd());
                }
            }catch(Exception e){
                // Network and HTTP failures end here: logged, with no sign to the caller.
                Debug.LogError("Send gift notification to " + friendId + " error!" + e.Message);
            }
        }
    }
}
