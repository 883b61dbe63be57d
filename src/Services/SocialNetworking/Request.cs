/*
 * Serializable record of a social request from another user, which keeps its creation time as text
 * and derives a DateTime from it.
 */
using UnityEngine;
using System;
namespace TelneDor.Services.SocialNetworking
{
    [Serializable]
    public class Request
    {
        public string Id;
        public string fromId;
        public string fromName;
        [SerializeField]
        private string _createdTime;
        public RequestType requesType;
        public string message;

        /// <summary>
        /// An unset stored time reads as the current UTC time, a new value on each read; otherwise
        /// the text is parsed back from the format the setter wrote with ToString.
        /// </summary>
        public DateTime createdTime
        {
            get {
                if (string.IsNullOrEmpty(_createdTime))
                {
                    return DateTime.UtcNow;
                }
                else
                {
                    return DateTime.Parse(_createdTime);
                }
            }
            set {
                _createdTime = value.ToString();
            }
        }

        public bool IsAskfor
        {
            get
            {
                return requesType == RequestType.AskForCoins || requesType == RequestType.AskForDiamonds || requesType == RequestType.AskForEnergy;
            }
        }
    }
}
