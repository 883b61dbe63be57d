// Stand-in of the Facebook SDK: the small social graph that its FB answers from. A test or a program fills it: the
// users and their friends, who signs in on this device, whether a login is cancelled or fails, whom the user picks
// in the invite dialog, and which graph queries fail. App requests sent through FB are kept here.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public class SocialGraph
    {
        public class User
        {
            public string Id;
            public string FirstName;
            public string LastName;
            public string Email;
            public readonly List<string> Friends = new List<string>();
        }

        class AppRequestRow
        {
            public string Id;
            public string FromId;
            public string ToId;
            public string Message;
            public string Data;
            public DateTime CreatedTime;
        }

        public readonly Dictionary<string, User> Users = new Dictionary<string, User>();

        /// <summary>Who signs in on this device.</summary>
        public string DeviceUserId;

        public bool LoginCancelled;

        public string LoginError;

        /// <summary>The ids the user picks in the invite dialog; picking nobody cancels it.</summary>
        public readonly List<string> InvitePicks = new List<string>();

        /// <summary>Graph paths, as "me/friends", that answer with an error.</summary>
        public readonly HashSet<string> FailingQueries = new HashSet<string>();

        readonly List<AppRequestRow> _requests = new List<AppRequestRow>();
        List<string> _granted = new List<string>();
        int _lastRequestId;

        public User AddUser(string id, string firstName, string lastName, string email)
        {
            return Users[id] = new User { Id = id, FirstName = firstName, LastName = lastName, Email = email };
        }

        public void MakeFriends(string id, string otherId)
        {
            Users[id].Friends.Add(otherId);
            Users[otherId].Friends.Add(id);
        }

        static string Me
        {
            get { return AccessToken.CurrentAccessToken == null ? null : AccessToken.CurrentAccessToken.UserId; }
        }

        static Result Error(string message)
        {
            var error = new Dictionary<string, object> { { "message", message } };
            return new Result(new Dictionary<string, object> { { "error", error } }) { Error = message };
        }

        static Result Cancel()
        {
            return new Result(new Dictionary<string, object> { { "cancelled", true } }) { Cancelled = true };
        }

        static Result Data(IEnumerable<Dictionary<string, object>> rows)
        {
            return new Result(new Dictionary<string, object> { { "data", rows.Cast<object>().ToList() } });
        }

        string Name(string id)
        {
            return Users[id].FirstName + " " + Users[id].LastName;
        }

        Dictionary<string, object> Row(User user)
        {
            return new Dictionary<string, object>
            {
                { "id", user.Id }, { "name", Name(user.Id) }, { "first_name", user.FirstName }, { "last_name", user.LastName }
            };
        }

        internal Result LogIn(IEnumerable<string> permissions)
        {
            if (LoginCancelled) return Cancel();
            if (LoginError != null) return Error(LoginError);
            if (DeviceUserId == null || !Users.ContainsKey(DeviceUserId)) return Error("Nobody signs in on this device");

            // Every asked permission counts as granted; with the real SDK the user can decline
            // some.
            _granted = permissions == null ? new List<string>() : permissions.ToList();
            AccessToken.CurrentAccessToken = new AccessToken { UserId = DeviceUserId };
            return new Result(new Dictionary<string, object> { { "user_id", DeviceUserId }, { "granted_permissions", string.Join(",", _granted) } });
        }

        internal Result Query(string query, HttpMethod method)
        {
            // Anything after ? is dropped, so unlike the Graph API, a fields parameter never
            // changes which fields come back.
            var path = query.TrimStart('/').Split('?')[0];
            if (FailingQueries.Contains(path)) return Error("The query failed: " + path);
            if (Me == null) return Error("Nobody is logged in");
            if (method == HttpMethod.DELETE)
            {
                return _requests.RemoveAll(r => r.Id == path && r.ToId == Me) > 0
                    ? new Result(new Dictionary<string, object> { { "success", true } }) : Error("No such request: " + path);
            }

            var parts = path.Split('/');
            User user;
            if (!Users.TryGetValue(parts[0] == "me" ? Me : parts[0], out user)) return Error("No such user: " + parts[0]);
            switch (parts.Length == 1 ? string.Empty : parts[1])
            {
                case "":
                    var row = Row(user);
                    // The email is given whether or not the email permission was granted, which
                    // the Graph API requires.
                    row["email"] = user.Email;
                    return new Result(row);
                case "friends":
                    // Unlike the Graph API, all friends come back in one list, with no paging or
                    // summary.
                    return Data(user.Friends.Select(id => Row(Users[id])));
                case "picture":
                    // Pictures are blank placeholders, named after their user.
                    return new Result(new Dictionary<string, object>()) { Texture = new Texture2D(50, 50) { name = user.Id } };
                case "permissions":
                    return Data(_granted.Select(p => new Dictionary<string, object> { { "permission", p }, { "status", "granted" } }));
                case "apprequests":
                    return Data(_requests.Where(r => r.ToId == user.Id).Select(r => new Dictionary<string, object>
                    {
                        { "id", r.Id }, { "from", new Dictionary<string, object> { { "id", r.FromId }, { "name", Name(r.FromId) } } },
                        { "message", r.Message }, { "data", r.Data }, { "created_time", r.CreatedTime.ToString("o") }
                    }));
            }
            return Error("Unknown query: " + path);
        }

        /// <summary>Without recipients, the user picks them in the invite dialog, less the excluded ids.</summary>
        internal Result AppRequest(string message, IEnumerable<string> to, IEnumerable<string> excludeIds, string data)
        {
            if (Me == null) return Error("Nobody is logged in");
            var recipients = to != null ? to.ToList() : InvitePicks.Except(excludeIds ?? new string[0]).ToList();
            if (recipients.Count == 0) return Cancel();
            var unknown = recipients.FirstOrDefault(id => !Users.ContainsKey(id));
            if (unknown != null) return Error("No such user: " + unknown);

            var requestId = (++_lastRequestId).ToString();
            foreach (var id in recipients)
            {
                _requests.Add(new AppRequestRow
                {
                    Id = requestId + "_" + id, FromId = Me, ToId = id, Message = message, Data = data, CreatedTime = DateTime.UtcNow
                });
            }
            return new Result(new Dictionary<string, object> { { "request", requestId }, { "to", string.Join(",", recipients) } });
        }
    }
}
