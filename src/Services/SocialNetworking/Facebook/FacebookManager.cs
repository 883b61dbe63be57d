/*
 * Wraps the Facebook Unity SDK as a manager singleton: it initializes the SDK when remote config
 * enables it, handles login and logout, and keeps a local user plus a capped friend dictionary
 * filled by asynchronous Graph API queries. Start and resume call InitAndActive, whose init
 * callback runs ActivateApp; ActivateApp marks the manager initialized, loads the session if one
 * exists and runs any Login deferred before init. Login and the private InviteFriends share the
 * _isBusy flag, so neither starts while the other is pending. Query callbacks update User objects
 * in place and raise UserChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using Facebook.Unity;
using TelneDor.Core;
using TelneDor.Util;
using UnityEngine;

namespace TelneDor.Services.SocialNetworking.Facebook
{
    public class FacebookManager : Manager<FacebookManager>
    {
        #region Variables

        /// <summary>
        /// Placeholder given to every new User; picture queries compare against this reference to
        /// decide whether a real picture is still needed.
        /// </summary>
        [SerializeField] private Texture2D _emptyProfilePicture;

        /// <summary>
        /// Set once by ActivateApp and never cleared; it gates Login and IsLoggedIn.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Blocks overlapping Login or private InviteFriends calls; every completion branch of
        /// those must reset it, or later calls fail at once.
        /// </summary>
        private bool _isBusy;

        /// <summary>
        /// Requested by the public Login and also the list GetMissingPermissions checks against.
        /// </summary>
        private static readonly string[] Permissions = {"user_friends", "email"};
        /// <summary>
        /// Holds only the latest Login deferred before init; a second deferred Login replaces the
        /// first, whose callback is then never invoked.
        /// </summary>
        private Action _initialized;
        private User _localUser;
        /// <summary>
        /// Static, so FB.Init is requested at most once per run even if the manager is recreated.
        /// </summary>
        private static bool InitCalled { get; set; }
        private static readonly string RemoteSettingKey = "Facebook";

        /// <summary>
        /// Friends keyed by Facebook id; entries are added only by QueryFriends, up to MaxFriends,
        /// and removed only by Logout.
        /// </summary>
        private Dictionary<string, IUser> _friends = new Dictionary<string, IUser>();

        private bool _scoreDirty;

        private float _lastQueryTime;

        /// <summary>
        /// Once 100 friends are stored, unknown ids in later rows are skipped, while known ones
        /// still get picture queries.
        /// </summary>
        private const int MaxFriends = 100;

        private const float RefreshTime = 300;

        /// <summary>
        /// Shape of the remote settings read under RemoteSettingKey; Default, with Enabled true, is
        /// used when no remote value exists.
        /// </summary>
        private class Config
        {
            public bool SendLogs;
            public bool Enabled = true;
            public bool InviteSelectUsers = true;
            public bool InviteSelectUsersFallback = true;

            public static readonly Config Default = new Config();
        }

        /// <summary>
        /// Raised after a login builds the local user and after Logout; OnDestroy clears its
        /// subscribers.
        /// </summary>
        public event Action SessionStateChanged;
        /// <summary>
        /// Raised only when a friends query changes the dictionary's count.
        /// </summary>
        public event Action FriendListChanged;
        /// <summary>
        /// Raised for each new friend and whenever a name or picture arrives for a friend or the
        /// local user.
        /// </summary>
        public event Action<IUser> UserChanged; 
        #endregion

        #region Properties

        public string UserId
        {
            // Empty when there is no current access token.
            get { return AccessToken.CurrentAccessToken == null ? string.Empty : AccessToken.CurrentAccessToken.UserId; }
        }

        public bool IsInitialized
        {
            get { return _isInitialized; }
        }

        public bool IsLoggedIn
        {
            // Needs all three: init finished, an SDK session, and a local user built by
            // OnLoggedIn; after Logout _localUser is null, so this reads false.
            get { return IsInitialized && FB.IsLoggedIn && _localUser != null; }
        }

        public bool IsEnabled
        {
            // Read from remote config on every access, so its value can change at runtime.
            get { return GetConfig().Enabled; }
        }

        public IUser LocalUser
        {
            get { return _localUser; }
        }

        public Texture2D EmptyProfilePicture
        {
            get { return _emptyProfilePicture; }
        }

        public ICollection<IUser> Friends
        {
            // Returns the dictionary's live value view, so it changes as queries add friends or
            // Logout clears them.
            get { return _friends.Values; }
        }

        #endregion

        #region Unity Methods

        private void Start()
        {
            // Disabled at launch means no init; Login then reports false until a resume with the
            // integration enabled.
            if (!GetConfig().Enabled)
            {
                return;
            }
            InitAndActive();
        }

        private void OnApplicationPause(bool pause)
        {
            // Resuming retries init while the integration is enabled, so a start whose SDK was not
            // ready, or that remote config had disabled then, can still activate later.
            if (!pause && GetConfig().Enabled)
            {
                InitAndActive();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clears SessionStateChanged subscribers after base cleanup; FriendListChanged and
            // UserChanged keep theirs.
            SessionStateChanged = null;
        }

        #endregion

        #region API

        private void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            API(query, method, callback, null);
        }

        /// <summary>
        /// Every Graph call goes through here; the shorter overload passes null form data.
        /// </summary>
        private void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, Dictionary<string, string> formData)
        {
            FB.API(query, method, callback, formData);
        }

        #endregion

        #region Methods

        private static Config GetConfig()
        {
            // Falls back to Config.Default when remote config returns null for the key.
            return RemoteConfig.Get<Config>(RemoteSettingKey) ?? Config.Default;
        }

        /// <summary>
        /// Three cases: SDK ready and Init already requested, so activate now; Init never
        /// requested, so request it and activate in its callback; Init requested but not finished,
        /// so do nothing and let the pending callback activate.
        /// </summary>
        private void InitAndActive()
        {
            if (FB.IsInitialized && InitCalled)
            {
                ActivateApp();
            }
            else if(!InitCalled)
            {
                InitCalled = true;
                FB.Init(
                    () =>
                    {
                        ActivateApp();
                    });
            }
        }

        /// <summary>
        /// Only the first call does anything; later calls from resumes or callbacks return before
        /// raising events, rerunning the deferred login or calling FB.ActivateApp again.
        /// </summary>
        private void ActivateApp()
        {
            if (_isInitialized)
            {
                return;
            }

            _isInitialized = true;
            // An existing SDK session loads the local user before the deferred Login runs, so that
            // Login sees FB.IsLoggedIn and reports success at once.
            if (FB.IsLoggedIn)
            {
                OnLoggedIn();
            }

            // Runs the Login deferred before init; it is not cleared, but this point is reached
            // only once.
            if (_initialized != null)
            {
                _initialized();
            }
            FB.ActivateApp();
        }

        /// <summary>
        /// Builds a fresh local user with the placeholder picture and no name, so QueryLocalUser
        /// requests both, then announces the new session.
        /// </summary>
        private void OnLoggedIn()
        {
            _localUser = new User(UserId);
            _localUser.Picture = _emptyProfilePicture;
            QueryAll();
            if (SessionStateChanged != null)
            {
                SessionStateChanged();
            }
        }

        /// <summary>
        /// Records the query time, then starts two independent requests whose callbacks may finish
        /// in any order.
        /// </summary>
        private void QueryAll()
        {
            _scoreDirty = true;
            _lastQueryTime = Time.realtimeSinceStartup;
            QueryLocalUser();
            QueryFriends();
        }

        private void QueryFriends()
        {
            // Requests id and name fields for up to 1000 friends in a single response.
            API("me/friends?fields=id,name,first_name,last_name&limit=1000", HttpMethod.GET, graphResult =>
            {
                // Drops errors and results that arrive after Logout has nulled the local user.
                if (graphResult.Error != null || _localUser == null)
                    return;

                // Null when the body is not a JSON object with a data list; null or empty leaves
                // the friend state unchanged.
                var rows = DeserializeDataList(graphResult.RawResult);
                if (rows == null || rows.Count == 0) return;
                // Count before merging, compared afterwards to decide whether to notify.
                int currentCount = _friends.Count;
                foreach (Dictionary<string, object> each in rows)
                {
                    // Each row needs id and name keys; a missing key throws from the indexer
                    // inside the callback.
                    string friendId = each["id"].ToString();
                    string friendName = each["name"].ToString();
                    IUser user;
                    // Known friends are reused, so repeated queries neither duplicate nor
                    // re-announce them.
                    if (!_friends.TryGetValue(friendId, out user))
                    {
                        // E.g. with 100 friends stored a new id is skipped, but the loop still
                        // checks later rows.
                        if (_friends.Count >= MaxFriends)
                        {
                            continue;
                        }
                        var newUser = new User(friendId);
                        newUser.Name = friendName;
                        newUser.Picture = _emptyProfilePicture;
                        _friends.Add(friendId, newUser);
                        user = newUser;
                        OnUserChange(newUser);
                    }
                    // Only this method inserts into the dictionary and it inserts User objects, so
                    // the cast holds; the local variable is captured per iteration for the picture
                    // callback.
                    var toQueryUser = (User) user;
                    // Requests a picture only while the placeholder reference is still set, so a
                    // loaded picture is not fetched again.
                    if (user.Picture == _emptyProfilePicture)
                    {
                        API(GetSquarePictureURL(friendId), HttpMethod.GET, friendPicResult =>
                        {
                            // On error the placeholder stays, so the next friends query tries
                            // again.
                            if (!String.IsNullOrEmpty(friendPicResult.Error))
                                return;

                            toQueryUser.Picture = friendPicResult.Texture;
                            OnUserChange(toQueryUser);
                        });
                    }
                }
                // Only a changed count triggers analytics and FriendListChanged; name and picture
                // updates go through UserChanged instead.
                if (_friends.Count != currentCount)
                {
                    SocialNetworkingAnalystic.SocialFriendsAcquired(_friends.Count, Networking.FB);
                    if (FriendListChanged != null)
                    {
                        FriendListChanged();
                    }
                }

            });
        }

        private void QueryLocalUser()
        {
            // Nothing to fill before OnLoggedIn or after Logout.
            if (_localUser == null)
            {
                return;
            }
            // Name is fetched only while empty; the name and picture requests run independently.
            if (string.IsNullOrEmpty(_localUser.Name))
            {
                API("me?fields=email,first_name,last_name", HttpMethod.GET, fbResult =>
                {

                    if (fbResult.Error != null)
                        return;

                    var dict = fbResult.ResultDictionary;
                    // Re-checks the local user, since Logout may have run while the request was
                    // pending.
                    if (dict == null || _localUser == null) return;
                    string firstName = "";
                    string lastName = "";
                    string email = "";
                    object vObj;
                    if (dict.TryGetValue("first_name", out vObj))
                    {
                        firstName = vObj.ToString();
                    }
                    if (dict.TryGetValue("last_name", out vObj))
                    {
                        lastName = vObj.ToString();
                    }
                    if (dict.TryGetValue("email", out vObj))
                    {
                        email = vObj.ToString();
                    }


                    // E.g. first "Ann" and last "Lee" gives "Ann Lee"; an empty first name gives
                    // just the last name, which may itself be empty.
                    _localUser.Name = string.IsNullOrEmpty(firstName) ? lastName : firstName + " " + lastName;
                    _localUser.Email = email;
                    OnUserChange(_localUser);

                });
            }
            // Same placeholder test as for friends; on error the placeholder stays for a later
            // retry.
            if (_localUser.Picture == _emptyProfilePicture)
            {
                API(GetSquarePictureURL("me"), HttpMethod.GET, graphResult =>
                {
                    if (graphResult.Error != null || _localUser == null)
                        return;

                    _localUser.Picture = graphResult.Texture;
                    OnUserChange(_localUser);
                });
            }
        }

        /// <summary>
        /// Returns an empty dictionary for empty text or JSON that is not an object, never null.
        /// </summary>
        private Dictionary<string, object> Deserialize(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new Dictionary<string, object>();
            }
            return Json.Deserialize(text) as Dictionary<string, object> ?? new Dictionary<string, object>();
        }

        /// <summary>
        /// Expects a top-level object holding a "data" array; returns null when the body is not an
        /// object or data is not a list.
        /// </summary>
        private List<object> DeserializeDataList(string json)
        {
            var responseDictionary = Json.Deserialize(json) as Dictionary<string, object>;
            if (responseDictionary == null)
            {
                return null;
            }
            object outValue;
            responseDictionary.TryGetValue("data", out outValue);
            return outValue as List<object>;
        }

        /// <summary>
        /// E.g. GetSquarePictureURL("me") gives "/me/picture?g&amp;type=square".
        /// </summary>
        public static string GetSquarePictureURL(string id)
        {
            return GetPictureURL(id: id, width: 0, height: 0, type: "square");
        }

        /// <summary>
        /// Builds the relative Graph picture path; a zero width or height and a null type are left
        /// out, and with all three left out no query string is added.
        /// </summary>
        private static string GetPictureURL(string id, int width, int height, string type)
        {
            string url = string.Format("/{0}/picture", id);

            string query = width == 0 ? string.Empty : "&width=" + width;
            query += height == 0 ? string.Empty : "&height=" + height;
            query += type == null ? string.Empty : "&type=" + type;

            if (query != string.Empty)
            {
                url += ("?g" + query);
            }

            return url;
        }

        private void OnUserChange(User user)
        {
            if (UserChanged != null)
            {
                UserChanged(user);
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Requests the default permissions without insisting that all are granted.
        /// </summary>
        public void Login(Action<bool> callback)
        {
            Login(Permissions, false, callback);
        }

        /// <summary>
        /// With forcePermissions set, a login lacking any entry of the static Permissions list, not
        /// of the permissions argument, is logged out and reported as failed.
        /// </summary>
        private void Login(string[] permissions, bool forcePermissions, Action<bool> callback)
        {
            // Before init: fail at once if disabled, otherwise store this exact call for
            // ActivateApp and return without invoking the callback yet.
            if (!_isInitialized)
            {
                if (!GetConfig().Enabled)
                {
                    callback(false);
                    return;
                }
                _initialized = () => Login(permissions, forcePermissions, callback);
                return;
            }

            // An existing session counts as success without rebuilding the local user.
            if (FB.IsLoggedIn)
            {
                callback(true);
                return;
            }
            // A login or private invite in progress makes this call fail at once rather than wait.
            if (_isBusy)
            {
                callback(false);
                return;
            }
            SocialNetworkingAnalystic.SocialLoginStart(Networking.FB);
            // Set before the SDK call; each result branch below clears it before or while
            // reporting.
            _isBusy = true;
            FB.LogInWithReadPermissions(permissions, loginResult =>
            {
                if (loginResult.Error != null)
                {
                    _isBusy = false;
                    callback(false);
                    SocialNetworkingAnalystic.SocialLoginFailed("Error", Networking.FB);
                }
                else if (loginResult.Cancelled)
                {
                    _isBusy = false;
                    callback(false);
                    SocialNetworkingAnalystic.SocialLoginFailed("Cancelled", Networking.FB);
                }
                else
                {
                    if (forcePermissions)
                    {
                        QueryPermissions((res, fbPermissions) =>
                        {
                            if (!res)
                            {
                                SocialNetworkingAnalystic.SocialLoginFailed("Error", Networking.FB);
                                _isBusy = false;
                                callback(false);
                            }
                            else
                            {
                                // E.g. granted ["email"] leaves ["user_friends"] missing, so the
                                // login is rejected.
                                string[] missingPermissions = GetMissingPermissions(fbPermissions);
                                if (missingPermissions.Length == 0)
                                {
                                    OnLoginSucceeded(loginResult, callback);
                                }
                                else
                                {
                                    SocialNetworkingAnalystic.SocialLoginFailed("PermissionDenied", Networking.FB);
                                    // Ends the SDK session so a login with partial permissions is
                                    // not kept.
                                    FB.LogOut();
                                    _isBusy = false;
                                    callback(false);
                                }
                            }
                        });
                    }
                    else
                    {
                        OnLoginSucceeded(loginResult, callback);
                    }
                }
            });
        }

        /// <summary>
        /// Clears the SDK session and local state, then notifies; _isInitialized stays true, so a
        /// later Login goes straight to the SDK.
        /// </summary>
        public void Logout()
        {
            FB.LogOut();
            // The session's data ends with it; callbacks still in flight see _localUser null.
            _localUser = null;
            _friends.Clear();
            if (SessionStateChanged != null)
            {
                SessionStateChanged();
            }
        }

        /// <summary>
        /// Builds the local user and starts queries before clearing _isBusy and reporting success,
        /// so SessionStateChanged handlers already see the user.
        /// </summary>
        private void OnLoginSucceeded(ILoginResult loginResult, Action<bool> callback)
        {
            SocialNetworkingAnalystic.SocialLoginSucceeded(UserId, Networking.FB);
            OnLoggedIn();
            _isBusy = false;
            callback(true);
        }

        /// <summary>
        /// Returns the Permissions entries absent from fbPermissions, in Permissions order; an
        /// empty array means all were granted.
        /// </summary>
        private string[] GetMissingPermissions(string[] fbPermissions)
        {
            var missing = new List<string>();
            foreach (string requested in Permissions)
            {
                if (Array.IndexOf(fbPermissions, requested) == -1)
                {
                    missing.Add(requested);
                }
            }
            return missing.ToArray();
        }

        /// <summary>
        /// Reports true with the granted names, or false with null; an error, a non-object body or
        /// an empty data list all count as failure.
        /// </summary>
        private void QueryPermissions(Action<bool, string[]> result)
        {
            API("me/permissions", HttpMethod.GET, fBResult =>
            {
                if (!String.IsNullOrEmpty(fBResult.Error))
                {
                    result(false, null);
                    return;
                }

                var dict = Json.Deserialize(fBResult.RawResult) as Dictionary<string, object>;
                if (dict == null)
                {
                    result(false, null);
                    return;
                }

                // A missing "data" key throws from the indexer; a value that is not a list becomes
                // an empty list and so fails the check below.
                var data = (dict["data"] as List<object> ?? new List<object>()).Select(element => element as Dictionary<string, object>).Compact();

                if (data == null || data.Count() == 0)
                {
                    result(false, null);
                    return;
                }

                var grantedPermissions = new List<string>();
                foreach (Dictionary<string, object> entry in data)
                {
                    string key = entry.Fetch("permission") as string;
                    // Collects only entries with a non-empty permission name and status "granted".
                    if (!string.IsNullOrEmpty(key) && entry.Fetch("status", string.Empty).Equals("granted"))
                    {
                        grantedPermissions.Add(key);
                    }
                }

                result(true, grantedPermissions.ToArray());
            });
        }

        /// <summary>
        /// Sends one app request to a single recipient with the resource serialized as JSON data.
        /// </summary>
        public void SendResource(string userId, string title, string message, object resource, Action<bool> resultAction)
        {            
            SendResource(new[] { userId }, title, message, resource, resultAction);
        }

        public void SendResource(string[] userIds, string title, string message, object resource, Action<bool> resultAction)
        {
            FB.AppRequest(
                message: message,
                to: userIds,
                filters: null,
                excludeIds: null,
                maxRecipients: null,
                data: Json.Serialize(resource),
                title: title,
                callback: result =>
                {
                    Dictionary<string, object> responseObject = null;
                    if (result != null && !String.IsNullOrEmpty(result.RawResult))
                    {
                        responseObject =
                            Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                    }

                    // In the editor every send is reported as success, whatever the response
                    // holds.
                    if (Application.isEditor)
                    {
                        resultAction(true);
                        return;
                    }

                    responseObject = responseObject ?? new Dictionary<string, object>();
                    // Success needs no SDK error and a "request" key in the response; e.g. a
                    // response lacking "request" fails even when Error is null.
                    string error = result == null ? "result null" : result.Error;

                    if (!responseObject.ContainsKey("request"))
                    {
                        error = "request null";
                    }

                    resultAction(error == null);
                });
        }

        /// <summary>
        /// Passes the data list of pending app requests to action; on an empty body, a parse
        /// failure or a missing data list the action is never called.
        /// </summary>
        public void GetRequest(Action<List<object>> action)
        {

            API("me/apprequests?limit=1000", HttpMethod.GET, result =>
            {
                Dictionary<string, object> responseObject = null;
                if (!String.IsNullOrEmpty(result.RawResult))
                {
                    // An OverflowException while parsing leaves responseObject null, so the action
                    // is skipped.
                    try
                    {
                        responseObject =
                            Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                    }
                    catch (OverflowException)
                    {
                    }
                }

                object data = null;
                if (responseObject != null)
                {
                    responseObject.TryGetValue("data", out data);
                }

                var arr = data as List<object>;
                if (arr != null)
                {
                    action(arr);
                }
            });
        }

        /// <summary>
        /// Returns null for unknown ids; a null facebookId makes ContainsKey throw.
        /// </summary>
        public IUser GetFriend(string facebookId)
        {
            if(_friends == null)
                return null;
            if (_friends.ContainsKey(facebookId))
            {
                return _friends[facebookId];
            }
            return null;
        }

        /// <summary>
        /// Sends a DELETE without waiting for it; empty queries are skipped and the result is
        /// ignored.
        /// </summary>
        public void Delete(string query)
        {
            if (string.IsNullOrEmpty(query))
            {
                return;
            }
            API(query, HttpMethod.DELETE, result =>
            {
            });
        }

        /// <summary>
        /// Issues one independent request per query, without waiting between them.
        /// </summary>
        public void Delete(IEnumerable<string> queries)
        {
            foreach (string each in queries)
            {
                Delete(each);
            }
        }

        #endregion

        /// <summary>
        /// Opens the request dialog limited to app non-users; resultAction receives recipient ids,
        /// or an empty list on cancel, error or a response without a "to" key.
        /// </summary>
        public void InviteFriends(string[] excludeIds, Action<List<string>> resultAction)
        {
            FB.AppRequest(
                message: "Come play Sniper 3D!",
                to: null,
                filters: new object[] {"app_non_users"},
                excludeIds: excludeIds,
                maxRecipients: null,
                data: string.Empty,
                title: string.Empty,
                callback: result =>
                {
                    if (result.Cancelled)
                    {
                        SocialNetworkingAnalystic.SocialInviteFriendsCancelled(Networking.FB);
                        resultAction(new List<string>());
                    }
                    else if (!string.IsNullOrEmpty(result.Error))
                    {
                        SocialNetworkingAnalystic.SocialInviteFriendsError(result.Error, Networking.FB);
                        resultAction(new List<string>());
                    }
                    else
                    {
                        Dictionary<string, object> responseObject = null;
                        if (result != null && !String.IsNullOrEmpty(result.RawResult))
                        {
                            responseObject =
                                Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                        }
                        responseObject = responseObject ?? new Dictionary<string, object>();
                        List<string> resultList = null;
                        if (responseObject.ContainsKey("to"))
                        {
                            // E.g. a "to" value of "11,22" gives ["11","22"] and reports a count
                            // of 2.
                            resultList =
                                responseObject["to"].ToString()
                                    .Split(",")
                                    .ToList();
                            SocialNetworkingAnalystic.SocialInviteFriends(resultList.Count, Networking.FB);
                        }
                        resultAction(resultList ?? new List<string>());
                    }
                });
        }

        /// <summary>
        /// Shares _isBusy with Login and reports 0 when busy, failed, cancelled or when too few
        /// response parts come back.
        /// </summary>
        private void InviteFriends(string[] to, string message, string title, Action<int> result)
        {
            if (_isBusy)
            {
                result(0); // in progress
                return;
            }
            _isBusy = true;
            SocialNetworkingAnalystic.SocialInviteFriendsStart(to == null ? 0 : to.Length, Networking.FB);
            FB.AppRequest(
                message: message,
                to: to,
                filters: null,
                excludeIds: null,
                maxRecipients: null,
                data: "{}",
                title: title,
                callback: fbResult =>
                {
                    if (fbResult.Error != null)
                    {
                        _isBusy = false;
                        result(0);
                        SocialNetworkingAnalystic.SocialInviteFriendsError(fbResult.Error, Networking.FB);
                    }
                    else if (fbResult.Cancelled)
                    {
                        _isBusy = false;
                        result(0);
                        SocialNetworkingAnalystic.SocialInviteFriendsCancelled(Networking.FB);
                    }
                    else
                    {
                        // Splits the raw response on "&" and subtracts three parts from the count:
                        // e.g. 5 parts give 2 invited, while 3 or fewer give 0 and are logged as
                        // cancelled.
                        var splits = fbResult.RawResult.Split(new[] {"&"}, StringSplitOptions.RemoveEmptyEntries);
                        if (splits.Length > 3)
                        {
                            int invitedCount = splits.Length - 3;
                            _isBusy = false;
                            result(invitedCount);
                            SocialNetworkingAnalystic.SocialInviteFriends(invitedCount, Networking.FB);
                        }
                        else
                        {
                            _isBusy = false;
                            result(0);
                            SocialNetworkingAnalystic.SocialInviteFriendsCancelled(Networking.FB);
                        }
                    }
                });
        }
    }
}
