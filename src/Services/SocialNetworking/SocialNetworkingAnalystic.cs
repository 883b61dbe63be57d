/*
 * Reports social-networking events to the analytics manager. Each public method names one event
 * and packs its arguments into a string-keyed dictionary, turning numbers into text. It passes the
 * dictionary to the private LogEvent, which adds the network name and forwards the event to the
 * shared AnalysticManager singleton. Events without parameters pass null, and the network defaults
 * to FB when not given.
 */
using System.Collections.Generic;
using UnityEngine;
using TelneDor.Core;
using TelneDor.Services.Analystics;
namespace TelneDor.Services.SocialNetworking{
    public class SocialNetworkingAnalystic{
        /// <summary>
        /// Count is sent as text, e.g. 12 becomes "12", next to a Networing entry such as "FB".
        /// </summary>
        public static void SocialFriendsAcquired(int count, Networking networking = Networking.FB) {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("Count", count.ToString());
            LogEvent("SocialFriendsAcquired", dictionary, networking);
        }

        /// <summary>
        /// Invite counts go under Number here, while the start and acquired events use Count.
        /// </summary>
        public static void SocialInviteFriends(int number, Networking networking = Networking.FB) {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("Number", number.ToString());
            LogEvent("SocialInvitedFriends", dictionary, networking);
        }

        /// <summary>
        /// Passes no dictionary, so the logged event carries only the network entry.
        /// </summary>
        public static void SocialInviteFriendsCancelled(Networking networking = Networking.FB) {
            LogEvent("SocialInviteFriendsCancelled", null, networking);
        }

        public static void SocialInviteFriendsError(string error, Networking networking = Networking.FB) {
            Dictionary<string,object> dictionary = new Dictionary<string, object>();
            dictionary.Add("error",error);
            LogEvent("SocialInviteFriendsError", dictionary,networking);
        }

        public static void SocialInviteFriendsStart(int count, Networking networking = Networking.FB) {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("Count", count.ToString());
            LogEvent("SocialInviteFriendsStart", dictionary, networking);
        }

        public static void SocialFriendMenuEnter(Networking networking = Networking.FB) {
            LogEvent("SocialFriendMenuEnter",null,networking);
        }
        
        public static void SocialLoginStart(Networking networking = Networking.FB) {
            LogEvent("SocialLoginStart",null,networking);
        }

        /// <summary>
        /// The social id is stored under SocialId as given, without conversion.
        /// </summary>
        public static void SocialLoginSucceeded(string id, Networking networking = Networking.FB) {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("SocialId", id);
            LogEvent("SocialLoginSucceeded", dictionary, networking);
        }

        public static void SocialLoginFailed(string reason, Networking networking = Networking.FB) {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("Reason", reason);
            LogEvent("SocialLoginFailed", dictionary, networking);
        }

        public static void SocialLoginPopupDisplayed(Networking networking = Networking.FB) {
            LogEvent("SocialLoginPopupDisplayed", null, networking);
        }
        /// <summary>
        /// The three gift events share one shape: friend id and gift type as given, plus the
        /// network entry added by LogEvent.
        /// </summary>
        public static void SocialCollectedGift(string friendId, string giftType, Networking networking = Networking.FB)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("friendId",friendId);
            dictionary.Add("giftType",giftType);
            LogEvent("SocialCollectedGift",dictionary,networking);
        }

        public static void SocialRequestedGift(string friendId, string giftType, Networking networking = Networking.FB)
        {
             Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("friendId",friendId);
            dictionary.Add("giftType",giftType);
            LogEvent("SocialRequestedGift",dictionary,networking);
        }

        public static void SocialSentGift(string friendId, string giftType,Networking networking = Networking.FB)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("friendId",friendId);
            dictionary.Add("giftType",giftType);
            LogEvent("SocialSentGift",dictionary,networking);
        }

        /// <summary>
        /// Takes no network argument, so it is always logged with the FB default.
        /// </summary>
        public static void SocialMenuEntered() {
            LogEvent("SocialMenuEntered",null);
        }
        /// <summary>
        /// A null dictionary is replaced by an empty one before the network entry is added. Callers
        /// must not already use the Networing key, since Dictionary.Add throws on a duplicate key;
        /// none of the shown callers do.
        /// </summary>
        private static void LogEvent(string evt,Dictionary<string,object> dictionary = null,Networking networking = Networking.FB){
            if (dictionary == null)
            {
                dictionary = new Dictionary<string, object>();
            }
            // Every event gets the network name under the key Networing, e.g. "FB".
            dictionary.Add("Networing",networking.ToString());
            Singleton< AnalysticManager>.Instance.LogEvent(evt,dictionary,false);
        }
    }
}
