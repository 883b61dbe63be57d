/*
 * Keeps the state of Facebook gift and help-request exchanges with friends. Refresh fetches
 * incoming rows through FacebookManager and stores at most one ask and one gift per sender, keyed
 * by sender id. Outgoing sends put a per-friend cooldown in outgoingRequests or outgoingGifts, and
 * the count of unexpired cooldowns is capped by the configured limits. Claimed ids are kept until
 * the server stops returning them, and all of it round-trips through Load and Save. Refresh runs
 * on session change, on resume and 180 seconds after each completed fetch; every state change
 * raises DataSaveRequest so the owner can persist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TelneDor.Core;
using TelneDor.Services.Http;
using TelneDor.Util;

namespace TelneDor.Services.SocialNetworking.Facebook
{
    /// <summary>
    /// Kinds of exchange sent through SendResource and counted by GetCountOfType; the AskFor values
    /// are requests, the Sent values are gifts.
    /// </summary>
    public enum RequestType
    {
        None,
        AskForCoins,
        AskForDiamonds,
        AskForEnergy,
        SentDiamonds,
        SentCoins,
        SentEnergy,
    }

    public class FacebookGiftsManager : MonoBehaviour, ISaveable
    {
        /// <summary>
        /// Incoming asks keyed by the sender's Facebook id, so each friend has at most one pending
        /// ask here.
        /// </summary>
        Dictionary<string, Request> requests = new Dictionary<string, Request>();
        /// <summary>
        /// Incoming gifts keyed by sender id, with the same one-per-friend rule as requests.
        /// </summary>
        Dictionary<string, Request> gifts = new Dictionary<string, Request>();
        /// <summary>
        /// Friend id mapped to the UTC time when that friend may be asked again; unexpired entries
        /// count against DailyRequest.
        /// </summary>
        Dictionary<string, DateTime> outgoingRequests = new Dictionary<string, DateTime>();
        /// <summary>
        /// Friend id mapped to the UTC time when that friend may be sent another gift; unexpired
        /// entries count against DailyGifts.
        /// </summary>
        Dictionary<string, DateTime> outgoingGifts = new Dictionary<string, DateTime>();
        /// <summary>
        /// Ids already invited; ReferralsJoined compares them with the friend list and
        /// CollectGiftForReferrals removes paid ones.
        /// </summary>
        List<string> sentInviteIds = new List<string>();
        /// <summary>
        /// Ids of requests consumed locally, kept so a later fetch that still returns them does not
        /// add them back.
        /// </summary>
        List<string> claimedRequestIds = new List<string>();

        FacebookManager facebook;

        /// <summary>
        /// Fallback limit used when the remote DailyGifts is zero or negative, and the value
        /// UpdateConfig uploads.
        /// </summary>
        [SerializeField]
        int _dailyGifts = 0;

        [SerializeField]
        int _dailyRequest = 0;

        [SerializeField]
        int _referralGift = 0;

        /// <summary>
        /// Seconds until the next automatic Refresh; zero or less means no poll is scheduled.
        /// </summary>
        float refreshInterval = 0f;

        public bool IsEnabled
        {
            get
            {
                return GetConfig().Enabled;
            }
        }

        [Serializable]
        private class Config
        {
            public bool Enabled = true;
            /// <summary>
            /// A value of -1 makes the matching property fall back to the serialized field, because
            /// only positive remote values win.
            /// </summary>
            public int DailyGifts = -1;
            public int DailyRequest = -1;
            public int ReferralGift = -1;
            public int HardCurrencyGiftCount = 2;
            public int SoftCurrencyGiftCount = 100;
            public int EnergyGiftCount = 1;
            /// <summary>
            /// Cooldown per friend after a send, added to the current UTC time.
            /// </summary>
            public int RequestIntervalHours = 24;

            public static readonly Config Default = new Config();
        }

        /// <summary>
        /// Example: remote ReferralGift -1 with _referralGift 5 returns 5; remote 10 returns 10
        /// whatever the field holds.
        /// </summary>
        public int ReferralGift
        {
            get
            {
                var remoteValue = GetConfig().ReferralGift;
                return remoteValue > 0 ? remoteValue : _referralGift;
            }
        }

        /// <summary>
        /// Expired cooldowns are removed first, so the count covers only friends still blocked.
        /// </summary>
        int RequestSentCount
        {
            get
            {
                ClearPastRequests();
                return outgoingRequests.Count;
            }
        }

        int GiftSendCount
        {
            get
            {
                ClearPastRequests();
                return outgoingGifts.Count;
            }
        }

        /// <summary>
        /// Not a true per-day counter: a slot comes back as soon as one cooldown expires. Example:
        /// DailyGifts 5 and two unexpired gift cooldowns give 3; the result can go negative if the
        /// limit is lowered.
        /// </summary>
        public int AvailablesGiftCount
        {
            get
            {
                return DailyGifts - GiftSendCount;
            }
        }

        public int AvailableRequestsCount
        {
            get
            {
                return DailyRequest - RequestSentCount;
            }
        }

        public event Action RequestsUpdated;

        public event Action DataSaveRequest;

        /// <summary>
        /// A new list on each call, so callers can iterate while claims change the dictionary.
        /// </summary>
        public List<Request> Requests
        {
            get
            {
                return requests.Values.ToList();
            }
        }

        public List<Request> Gifts
        {
            get
            {
                return gifts.Values.ToList();
            }
        }

        /// <summary>
        /// Example: remote DailyGifts 0 with _dailyGifts 3 gives 3, because zero also falls back.
        /// </summary>
        public int DailyGifts
        {
            get
            {
                var c = GetConfig().DailyGifts;
                return c > 0 ? c : _dailyGifts;
            }
        }

        public int DailyRequest
        {
            get
            {
                var c = GetConfig().DailyRequest;
                return c > 0 ? c : _dailyRequest;
            }
        }

        public int TotalRequestCount
        {
            get
            {
                return RequestCount + GiftCount;
            }
        }

        public int RequestCount
        {
            get
            {
                return requests.Count;
            }
        }

        public int GiftCount
        {
            get
            {
                return gifts.Count;
            }
        }

        /// <summary>
        /// Invited ids that now show up among the user's friends; it reads facebook.Friends, so it
        /// needs Awake to have run.
        /// </summary>
        public IEnumerable<string> ReferralsJoined
        {
            get
            {
                return sentInviteIds.Intersect(facebook.Friends.Select(user => user.Id));
            }
        }

        #region ISave
        /// <summary>
        /// The integer values are the keys written by Save and read by Load, so renumbering them
        /// breaks saves already written.
        /// </summary>
        enum SaveTag
        {
            ClaimedRequests = 0,
            Requests = 1,
            Gifts = 2,
            OutgoingRequests = 3,
            OutgoingGifts = 4,
            SendInviteIds = 5,
        }

        /// <summary>
        /// Adds loaded entries to the current state rather than replacing it: lists are appended to
        /// and dictionary keys are overwritten. A non-object save value leaves everything
        /// unchanged, and a missing tag skips that part.
        /// </summary>
        public void Load(SaveValue saveValue, SaveDocument document)
        {
            var saveObject = saveValue as SaveObject;
            if (saveObject == null)
                return;
            
            if (saveObject.Has(SaveTag.ClaimedRequests))
            {
                foreach (SaveValue idValue in saveObject[SaveTag.ClaimedRequests] as SaveArray)
                {
                    claimedRequestIds.Add((string)idValue);
                }
            }

            if (saveObject.Has(SaveTag.Requests))
            {
                foreach (KeyValuePair<string, SaveValue> request in saveObject[SaveTag.Requests] as SaveObject)
                {
                    requests[request.Key] = JsonUtility.FromJson<Request>((string)request.Value);
                }
            }

            if (saveObject.Has(SaveTag.Gifts))
            {
                foreach (KeyValuePair<string, SaveValue> gift in saveObject[SaveTag.Gifts] as SaveObject)
                {
                    gifts[gift.Key] = JsonUtility.FromJson<Request>((string)gift.Value);
                }
            }

            if (saveObject.Has(SaveTag.OutgoingRequests))
            {
                foreach (KeyValuePair<string, SaveValue> outGoingPair in saveObject[SaveTag.OutgoingRequests] as SaveObject)
                {
                    // The stored cooldown time is read with an empty DateTime as the default,
                    // which is already in the past, so ClearPastRequests drops such an entry.
                    outgoingRequests[outGoingPair.Key] = SaveUtils.LoadDateTime(outGoingPair.Value, new DateTime());
                }
            }

            if (saveObject.Has(SaveTag.OutgoingGifts))
            {
                foreach (KeyValuePair<string, SaveValue> outGoingPair in saveObject[SaveTag.OutgoingGifts] as SaveObject)
                {
                    outgoingGifts[outGoingPair.Key] = SaveUtils.LoadDateTime(outGoingPair.Value, new DateTime());
                }
            }

            if (saveObject.Has(SaveTag.SendInviteIds))
            {
                var loadInvited = saveObject[SaveTag.SendInviteIds] as SaveArray;
                foreach (SaveValue id in loadInvited)
                {
                    sentInviteIds.Add((string)id);
                }
            }
        }

        /// <summary>
        /// Writes every tag, even empty ones; each Request is stored as its own JsonUtility string
        /// and each cooldown through SaveDateTime.
        /// </summary>
        public SaveValue Save(SaveDocument document)
        {
            var rootSaveObject = new SaveObject();
            var saveClaimedRequestIds = new SaveArray();
            var saveRequests = new SaveObject();
            var saveGifts = new SaveObject();
            var saveOutgoingRequest = new SaveObject();
            var saveOutgoingGifts = new SaveObject();

            claimedRequestIds.ForEach(id => {
                saveClaimedRequestIds.Add(id);
            });

            foreach (var pair in requests)
            {
                saveRequests[pair.Key] = JsonUtility.ToJson(pair.Value);
            }

            foreach (var pair in gifts)
            {
                saveGifts[pair.Key] = JsonUtility.ToJson(pair.Value);
            }

            foreach (var pair in outgoingRequests)
            {
                saveOutgoingRequest[pair.Key] = pair.Value.SaveDateTime();
            }

            foreach (var pair in outgoingGifts)
            {
                saveOutgoingGifts[pair.Key] = pair.Value.SaveDateTime();
            }

            var saveInvitedIds = new SaveArray();
            foreach (var id in sentInviteIds)
            {
                saveInvitedIds.Add(id);
            }

            rootSaveObject[SaveTag.ClaimedRequests] = saveClaimedRequestIds;
            rootSaveObject[SaveTag.Requests] = saveRequests;
            rootSaveObject[SaveTag.Gifts] = saveGifts;
            rootSaveObject[SaveTag.OutgoingRequests] = saveOutgoingRequest;
            rootSaveObject[SaveTag.OutgoingGifts] = saveOutgoingGifts;
            rootSaveObject[SaveTag.SendInviteIds] = saveInvitedIds;

            return rootSaveObject;
        }
        #endregion

        /// <summary>
        /// Subscribes before the first manual Refresh so that no session change is missed; Refresh
        /// itself returns early when the user is not logged in.
        /// </summary>
        private void Awake()
        {
            facebook = Singleton<FacebookManager>.Get();
            facebook.SessionStateChanged += OnFacebookSessionChanged;
            OnFacebookSessionChanged();
        }

        /// <summary>
        /// On resume, fetches at once instead of waiting for the countdown.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                Refresh();
            }
        }

        /// <summary>
        /// The countdown is only re-armed by a completed fetch, so if Refresh returns early because
        /// the user is logged out, polling stops until the session changes or the app resumes.
        /// </summary>
        private void Update()
        {
            if (refreshInterval > 0)
            {
                refreshInterval -= Time.deltaTime;
                if (refreshInterval <= 0)
                {
                    Refresh();
                }
            }
        }

        void OnDestroy()
        {
            if (facebook != null)
            {
                facebook.SessionStateChanged -= OnFacebookSessionChanged;
            }
        }

        void OnFacebookSessionChanged()
        {
            Refresh();
        }

        /// <summary>
        /// Fetches the pending Facebook requests; everything below runs in the callback once the
        /// data arrives.
        /// </summary>
        void Refresh()
        {
            if (!facebook.IsLoggedIn)
                return;
            facebook.GetRequest(data =>
            {
                // Process data.
                var rows = data.Select(obj => obj as Dictionary<string, object>).ToList();
                // Each row whose "data" field names a RequestType becomes a Request. Rows with no
                // "data", or whose "data" names no RequestType, are skipped.
                rows.ForEach(dict =>
                {
                    var rawData = dict.ContainsKey("data") ? dict["data"] as string : null;
                    if (!string.IsNullOrEmpty(rawData))
                    {
                        // Quote characters are stripped first, so a payload with the enum name in
                        // quotes still parses.
                        rawData = rawData.Replace("\"", string.Empty);
                        SocialNetworking.RequestType requestType;
                        if (!Enum.TryParse(rawData, out requestType))
                            return;
                        var request = new Request();
                        request.requesType = requestType;
                        request.Id = dict.FetchString("id");
                        request.message = dict.FetchString("message");
                        var createTime = dict.FetchString("created_time");
                        if (!string.IsNullOrEmpty(createTime))
                        {
                            request.createdTime = DateTime.Parse(createTime);
                        }

                        object fromObj;
                        if (dict.TryGetValue("from", out fromObj))
                        {
                            var fromDict = fromObj as Dictionary<string, object>;
                            request.fromId = fromDict.FetchString("id");
                            request.fromName = fromDict.FetchString("name");
                        }

                        // Ids claimed locally may still come back from the server until the delete
                        // takes effect; skipping them stops a consumed gift from being offered
                        // again.
                        if (!claimedRequestIds.Contains(request.Id))
                        {
                            if (request.IsAskfor)
                            {
                                // Keeps the first id seen for a sender and deletes any other one
                                // on the server. Example: stored r1 from friend A, and the fetch
                                // returns r1 and r2; r1 is overwritten with its fresh copy and r2
                                // is deleted.
                                if (requests.ContainsKey(request.fromId) && requests[request.fromId].Id != request.Id)
                                {
                                    facebook.Delete(request.Id);
                                }
                                else
                                {
                                    requests[request.fromId] = request;
                                }
                            }
                            else
                            {
                                if (gifts.ContainsKey(request.fromId) && gifts[request.fromId].Id != request.Id)
                                {
                                    facebook.Delete(request.Id);
                                }
                                else
                                {
                                    gifts[request.fromId] = request;
                                }
                            }
                        }
                    }
                });

                // Evaluated lazily, so each Contains below runs the Select again over rows.
                var receivedRequestIds =
                    rows.Select(
                        dict => !dict.ContainsKey("id") ? null : dict["id"] as string);

                // Remove claimed requests.
                claimedRequestIds = claimedRequestIds.Where(id => receivedRequestIds.Contains(id)).ToList();
                facebook.Delete(claimedRequestIds);
                Debug.Log("Request:" + string.Join(", ", requests.Select(pair => pair.Key).ToArray()));
                Debug.Log("Gifts: " + string.Join(", ", gifts.Select(pair => pair.Key).ToArray()));
                Debug.Log("Ids: " + string.Join(", ", receivedRequestIds.ToArray()));
                if (RequestsUpdated != null)
                {
                    RequestsUpdated();
                }

                // Schedules the next poll three minutes after this fetch completes.
                refreshInterval = 180;
                SaveData();
            });
        }

        /// <summary>
        /// Only raises the event; the actual write is done by whoever handles DataSaveRequest.
        /// </summary>
        private void SaveData()
        {
            if (DataSaveRequest != null)
            {
                DataSaveRequest();
            }
        }

        #region Actions.
        public void RequestDiamonds(string facebookId, Action succeeded)
        {
            RequestGift(facebookId, "Please give me diamonds", RequestType.AskForDiamonds, succeeded);
        }

        public void RequestCoins(string facebookId, Action succeeded)
        {
            RequestGift(facebookId, "Please give me coins", RequestType.AskForCoins, succeeded);
        }

        public void RequestEnergy(string facebookId, Action succeeded)
        {
            RequestGift(facebookId, "Please give me energy", RequestType.AskForEnergy, succeeded);
        }

        /// <summary>
        /// Returns silently when the friend is on cooldown or no slot is left. The cooldown is
        /// recorded right after the send is started, so a second ask is blocked while the first is
        /// pending; a failed send removes the cooldown and raises RequestsUpdated so the UI can
        /// re-enable the friend.
        /// </summary>
        void RequestGift(string facebookId, string message, RequestType requestType, Action succeeded)
        {
            if (!IsAvailableRequest(facebookId))
                return;
            SocialNetworkingAnalystic.SocialRequestedGift(facebookId, requestType.ToString(), Networking.FB);

            facebook.SendResource(facebookId, "Help me!", message, requestType, (success) =>
            {
                if (!success)
                {
                    outgoingRequests.Remove(facebookId);
                    if (RequestsUpdated != null)
                    {
                        RequestsUpdated();
                    }
                } else {
                    if (succeeded != null)
                        succeeded();
                    Singleton<HttpManager>.Instance.SendGiftNotification(facebookId,
                    Singleton<FacebookManager>.Instance.LocalUser.Name, "Request");
                }

            });

            // Example: a send at 10:00 UTC with RequestIntervalHours 24 blocks this friend until
            // 10:00 UTC the next day.
            outgoingRequests[facebookId] = AppDateTime.UtcNow + TimeSpan.FromHours(GetConfig().RequestIntervalHours);
        }

        public void SendDiamonds(string facebookId, Action succeeded)
        {
            // The message text is fixed and does not follow HardCurrencyGiftCount from the config.
            SendGift(facebookId, RequestType.SentDiamonds, "Here are 2 diamonds", succeeded);
        }

        public void SendEnergy(string facebookId, Action succeeded)
        {
            SendGift(facebookId, RequestType.SentEnergy, "Here is an energy", succeeded);
        }

        public void SendCoins(string facebookId, Action succeeded)
        {
            SendGift(facebookId, RequestType.SentCoins, "Here are 100 coins", succeeded);
        }

        /// <summary>
        /// Works like RequestGift but uses the gift cooldown and limit, and then also consumes any
        /// pending ask from the same friend, since sending a gift answers it.
        /// </summary>
        public void SendGift(string facebookId, RequestType requestType, string message, Action succeeded)
        {
            if (!IsAvailableGift(facebookId))
                return;
            SocialNetworkingAnalystic.SocialSentGift(facebookId, requestType.ToString(), Networking.FB);

            facebook.SendResource(facebookId, "A gift", message, requestType, (success) =>
            {
                if (!success)
                {
                    outgoingGifts.Remove(facebookId);
                    if (RequestsUpdated != null)
                    {
                        RequestsUpdated();
                    }
                } else {
                    if (succeeded != null)    
                        succeeded();
                    Singleton<HttpManager>.Instance.SendGiftNotification(facebookId,
                    Singleton<FacebookManager>.Instance.LocalUser.Name, "Gift");
                }
            });

            outgoingGifts[facebookId] = AppDateTime.UtcNow + TimeSpan.FromHours(GetConfig().RequestIntervalHours);

            ClaimRequest(facebookId);
        }

        /// <summary>
        /// Records the id as claimed before deleting it on the server, so a Refresh that still
        /// returns the id skips it; does nothing when this friend has no stored ask.
        /// </summary>
        void ClaimRequest(string facebookId)
        {
            var requestId = requests.ContainsKey(facebookId) ? requests[facebookId].Id : string.Empty;
            if (!string.IsNullOrEmpty(requestId))
            {
                claimedRequestIds.Add(requestId);
                facebook.Delete(requestId);
                requests.Remove(facebookId);
                SaveData();
            }
        }

        /// <summary>
        /// True only when a slot is free and the friend has no cooldown entry;
        /// AvailableRequestsCount clears expired entries first, so an expired cooldown does not
        /// block.
        /// </summary>
        public bool IsAvailableRequest(string facebookId)
        {
            return AvailableRequestsCount > 0 && !outgoingRequests.ContainsKey(facebookId);
        }

        public bool IsAvailableGift(string facebookId)
        {
            return AvailablesGiftCount > 0 && !outgoingGifts.ContainsKey(facebookId);
        }
        #endregion

        /// <summary>
        /// Rebuilds both dictionaries, keeping only times still in the future by
        /// AppDateTime.UtcNow.
        /// </summary>
        public void ClearPastRequests()
        {
            outgoingRequests = outgoingRequests.Where(pair => pair.Value > AppDateTime.UtcNow).ToDictionary(p => p.Key, p2 => p2.Value);
            outgoingGifts = outgoingGifts.Where(pair => pair.Value > AppDateTime.UtcNow).ToDictionary(p => p.Key, p2 => p2.Value);
        }

        /// <summary>
        /// Outside play mode the defaults are used without calling RemoteConfig; in play mode a
        /// missing remote entry also falls back to the defaults.
        /// </summary>
        static Config GetConfig()
        {
            if (!Application.isPlaying)
                return Config.Default;
            else
                return RemoteConfig.Get<Config>("FacebookGifts") ?? Config.Default;
        }

        /// <summary>
        /// Returns DateTime.MinValue when there is no entry; an expired entry is returned as it is
        /// until ClearPastRequests removes it.
        /// </summary>
        public DateTime NextAvailableGift(string facebookId)
        {
            return outgoingGifts.ContainsKey(facebookId) ? outgoingGifts[facebookId] : DateTime.MinValue;
        }

        public DateTime NextAvailableRequest(string facebookId)
        {
            return outgoingRequests.ContainsKey(facebookId) ? outgoingRequests[facebookId] : DateTime.MinValue;
        }

        #region Consume.
        public bool IsGiftAvailable(string facebookId)
        {
            return gifts.ContainsKey(facebookId);
        }

        public bool IsRequestAvailable(string facebookId)
        {
            return requests.ContainsKey(facebookId);
        }

        /// <summary>
        /// Returns null when this friend has no gift. Otherwise the gift is consumed locally and on
        /// the server and mapped to an amount from the config. Example: SentCoins with the default
        /// config gives SoftCurrency with a Count of 100; a stored type outside the three Sent
        /// cases leaves the Gift as newly constructed.
        /// </summary>
        public Gift ClaimGift(string facebookId)
        {
            var request = gifts.ContainsKey(facebookId) ? gifts[facebookId] : null;
            if (request == null)
            {
                return null;
            }
            claimedRequestIds.Add(request.Id);
            facebook.Delete(request.Id);
            gifts.Remove(facebookId);

            var gift = new Gift();
            switch (request.requesType)
            {
                case SocialNetworking.RequestType.SentEnergy:
                    gift.Count = GetConfig().EnergyGiftCount;
                    gift.GiftType = GiftType.Energy;
                    break;

                case SocialNetworking.RequestType.SentCoins:
                    gift.GiftType = GiftType.SoftCurrency;
                    gift.Count = GetConfig().SoftCurrencyGiftCount;
                    break;

                case SocialNetworking.RequestType.SentDiamonds:
                    gift.Count = GetConfig().HardCurrencyGiftCount;
                    gift.GiftType = GiftType.HardCurrency;
                    break;
            }

            if (RequestsUpdated != null)
            {
                RequestsUpdated();
            }

            return gift;
        }

        /// <summary>
        /// Counts every id passed in, whether or not it is in sentInviteIds. Example: ReferralGift
        /// 5 and three ids give 15.
        /// </summary>
        public int GiftForReferall(IEnumerable<string> referralIds)
        {
            return ReferralGift * referralIds.Count();
        }

        /// <summary>
        /// Removes the ids from the invited list first, so the same referrals are not shown again
        /// by ReferralsJoined, then pays ReferralGift for each id given.
        /// </summary>
        public Gift CollectGiftForReferrals(IEnumerable<string> referralIds)
        {
            sentInviteIds = sentInviteIds.Except(referralIds).ToList();
            var diamondCount = GiftForReferall(referralIds);
            return new Gift(GiftType.HardCurrency, diamondCount);
        }

        /// <summary>
        /// Passes the ids invited so far to FacebookManager and merges the returned ids with Union,
        /// so no id is listed twice. It saves only when at least one friend was invited, and
        /// reports true on the same condition.
        /// </summary>
        public void InviteFriends(Action<bool> actionResult)
        {
            facebook.InviteFriends(sentInviteIds.ToArray(), invitedIds =>
            {
                Debug.Log("Inivited friend ids:" + string.Join(", ", invitedIds.ToArray()));
                sentInviteIds = sentInviteIds.Union(invitedIds).ToList();
                Debug.Log("All friend invited ids:" + string.Join(", ", sentInviteIds.ToArray()));
                if (invitedIds.Count > 0)
                {
                    SaveData();    
                }

                if (actionResult != null)
                {
                    actionResult(invitedIds.Count > 0);
                }
            });
        }

        /// <summary>
        /// Fixed amounts that do not read the remote config, so they can differ from what ClaimGift
        /// grants when the config overrides the gift counts.
        /// </summary>
        public int GetCountOfType(RequestType requestType)
        {
            switch (requestType)
            {
                case RequestType.SentCoins:
                case RequestType.AskForCoins:
                    return 100;
                case RequestType.SentDiamonds:
                case RequestType.AskForDiamonds:
                    return 2;
                case RequestType.SentEnergy:
                case RequestType.AskForEnergy:
                    return 1;
                default:
                    return 0;
            }
        }
        #endregion

        #region For internal use
        /// <summary>
        /// Editor context-menu action: copies the current config through JSON, overwrites the three
        /// limits with the serialized fields and uploads the result under the same key GetConfig
        /// reads. Outside play mode the copy starts from the defaults.
        /// </summary>
        [ContextMenu("Upload Config")]
        protected void UpdateConfig()
        {
            // A copy, so the shared Default is left as it is.
            var config = JsonUtility.FromJson<Config>(JsonUtility.ToJson(GetConfig()));

            config.DailyGifts = _dailyGifts;
            config.DailyRequest = _dailyRequest;
            config.ReferralGift = _referralGift;
            RemoteConfigUploader.Upload("FacebookGifts", JsonUtility.ToJson(config));
        }
        #endregion
    }
}
