/*
 * Tests for the Facebook manager driven by a local social graph: SDK start-up, login and logout,
 * loading the user and friends with pictures, sending, listing and deleting app requests, invites,
 * analytics events, failures and a remote switch that turns the integration off. Each test gets a
 * new graph and server run and one GameObject carrying a recording logger, the analytics manager
 * and the Facebook manager; Dispose destroys that object and logs out. SDK answers arrive on later
 * frames, so every action is followed by Settle before its result is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using TelneDor.Services;
using TelneDor.Services.Analystics;
using TelneDor.Services.Analystics.Interface;
using TelneDor.Services.SocialNetworking.Facebook;
using UnityEngine;
using RequestType = TelneDor.Services.SocialNetworking.RequestType;
using Xunit;

namespace TelneDor.Tests
{
    /// <summary>A game's analytics logger, recording what reaches it.</summary>
    public class TestLogger : MonoBehaviour, IAnalysticsLogger
    {
        /// <summary>
        /// Returned by Availiable; set to false to check that an unavailable logger is still
        /// initialized but gets no events.
        /// </summary>
        public bool Available = true;
        public int Initialized;
        /// <summary>
        /// Every logged event in call order, with its parameters.
        /// </summary>
        public readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public bool Availiable()
        {
            return Available;
        }

        public void Initialize()
        {
            Initialized++;
        }

        public void LogEvent(string eventId, Dictionary<string, object> parameters = null, bool timed = false)
        {
            Events.Add(new KeyValuePair<string, Dictionary<string, object>>(eventId, parameters));
        }

        public Dictionary<string, object> Last(string eventId)
        {
            return Events.Last(e => e.Key == eventId).Value;
        }
    }

    public class FacebookTests : IDisposable
    {
        /// <summary>
        /// The graph the SDK answers from; tests change its device user, invite picks, login
        /// outcome and failing queries.
        /// </summary>
        readonly SocialGraph _graph = TestSetup.NewGraph();
        readonly GameObject _scene = new GameObject("Services");
        readonly TestLogger _logger;
        readonly FacebookManager _facebook;

        public FacebookTests()
        {
            // A new run and a logout before the components are added, so no session carries over
            // from another test.
            TestServers.NewRun();
            FB.LogOut();
            _logger = _scene.AddComponent<TestLogger>();
            _scene.AddComponent<AnalysticManager>();
            _facebook = _scene.AddComponent<FacebookManager>();
        }

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(_scene);
            FB.LogOut();
        }

        /// <summary>The SDK answers on the next frame; a few frames let each answer's follow-up queries finish.</summary>
        static void Settle()
        {
            Frames.Play(5);
        }

        bool Login()
        {
            var result = false;
            // The callback fires on a later frame, so result is read only after Settle.
            _facebook.Login(ok => result = ok);
            Settle();
            return result;
        }

        [Fact]
        public void SessionLoadsTheUserAndFriendsWithPicturesAndRaisesEvents()
        {
            int sessionChanges = 0, friendListChanges = 0;
            var changedUsers = new List<string>();
            _facebook.SessionStateChanged += () => sessionChanges++;
            _facebook.FriendListChanged += () => friendListChanges++;
            _facebook.UserChanged += user => changedUsers.Add(user.Id);
            // The first frames initialize the SDK; nobody is logged in until Login.
            Settle();
            Assert.True(_facebook.IsInitialized);
            Assert.False(_facebook.IsLoggedIn);

            Assert.True(Login());
            Assert.True(_facebook.IsLoggedIn);
            Assert.Equal("1", _facebook.UserId);
            Assert.Equal("First Last", _facebook.LocalUser.Name);
            Assert.Equal("first@example.com", _facebook.LocalUser.Email);
            Assert.NotNull(_facebook.LocalUser.Picture);
            // Order is not asserted, so ids are sorted before comparing.
            Assert.Equal(new[] { "2", "3" }, _facebook.Friends.Select(f => f.Id).OrderBy(id => id));
            Assert.All(_facebook.Friends, friend => Assert.Equal(friend.Id, friend.Picture.name));
            Assert.Equal("Ann Lee", _facebook.GetFriend("2").Name);
            Assert.Null(_facebook.GetFriend("4"));
            // One login raised one session change and one friend-list change, and UserChanged
            // fired for the user and for friends.
            Assert.Equal(1, sessionChanges);
            Assert.Equal(1, friendListChanges);
            Assert.Contains("1", changedUsers);
            Assert.Contains("3", changedUsers);

            // Logout acts at once, with no frames: the user and friends are cleared and a second
            // session change is raised.
            _facebook.Logout();
            Assert.False(_facebook.IsLoggedIn);
            Assert.Null(_facebook.LocalUser);
            Assert.Empty(_facebook.Friends);
            Assert.Equal(2, sessionChanges);

            // Another device user logs in to their own account and their own friend list.
            _graph.DeviceUserId = "2";
            Assert.True(Login());
            Assert.Equal("Ann Lee", _facebook.LocalUser.Name);
            Assert.Equal(new[] { "1" }, _facebook.Friends.Select(f => f.Id));
        }

        [Fact]
        public void ResourceReachesTheFriendsRequestsAndIsDeletedAndInvitesReturnThePickedIds()
        {
            Settle();
            Login();
            var sent = false;
            _facebook.SendResource("2", "A gift", "Here are 2 diamonds", RequestType.SentDiamonds, ok => sent = ok);
            Settle();
            Assert.True(sent);

            // The invite dialog will return 3 and 4; 3 is passed as already invited, so only 4
            // comes back, and the logged Number is that count as a string.
            _graph.InvitePicks.AddRange(new[] { "3", "4" });
            List<string> invited = null;
            _facebook.InviteFriends(new[] { "3" }, ids => invited = ids);
            Settle();
            Assert.Equal(new[] { "4" }, invited);
            Assert.Equal("1", _logger.Last("SocialInvitedFriends")["Number"]);

            // Logging in as user 2 reads the request from the receiving side.
            _facebook.Logout();
            _graph.DeviceUserId = "2";
            Login();
            List<object> requests = null;
            _facebook.GetRequest(rows => requests = rows);
            Settle();
            var request = (Dictionary<string, object>)Assert.Single(requests);
            // The data field holds the request type as JSON text, quotes included.
            Assert.Equal("\"SentDiamonds\"", request["data"]);
            Assert.Equal("Here are 2 diamonds", request["message"]);
            Assert.Equal("1", ((Dictionary<string, object>)request["from"])["id"]);

            // Delete takes the row id; a fresh query afterwards finds no requests.
            _facebook.Delete((string)request["id"]);
            Settle();
            _facebook.GetRequest(rows => requests = rows);
            Settle();
            Assert.Empty(requests);
        }

        [Fact]
        public void LoginEventsReachTheLoggersWithTheirParameters()
        {
            // Added before the first frames; it is initialized once like the first logger but
            // receives no events.
            var silent = _scene.AddComponent<TestLogger>();
            silent.Available = false;
            Settle();
            Login();
            // Exactly these three events, in this order, reach the available logger for one login.
            Assert.Equal(new[] { "SocialLoginStart", "SocialLoginSucceeded", "SocialFriendsAcquired" }, _logger.Events.Select(e => e.Key));
            Assert.Equal("FB", _logger.Last("SocialLoginStart")["Networing"]);
            Assert.Equal("1", _logger.Last("SocialLoginSucceeded")["SocialId"]);
            Assert.Equal("2", _logger.Last("SocialFriendsAcquired")["Count"]);
            Assert.Equal(1, _logger.Initialized);
            Assert.Equal(1, silent.Initialized);
            Assert.Empty(silent.Events);
        }

        [Fact]
        public void CancelledOrFailedLoginFailsAndAFailedQueryLeavesItsPartEmpty()
        {
            Settle();
            // Cancelled and erroring logins both fail, and are logged with different Reason
            // values.
            _graph.LoginCancelled = true;
            Assert.False(Login());
            Assert.Equal("Cancelled", _logger.Last("SocialLoginFailed")["Reason"]);
            _graph.LoginCancelled = false;
            _graph.LoginError = "Network down";
            Assert.False(Login());
            Assert.Equal("Error", _logger.Last("SocialLoginFailed")["Reason"]);

            _graph.LoginError = null;
            // Only the friends query fails: login still succeeds with the user loaded and no
            // friends.
            _graph.FailingQueries.Add("me/friends");
            Assert.True(Login());
            Assert.Equal("First Last", _facebook.LocalUser.Name);
            Assert.Empty(_facebook.Friends);
        }

        [Fact]
        public void IntegrationThatRemoteConfigDisablesStaysOffAfterAResume()
        {
            // Uploaded before the run starts and restored in finally, since the other tests read
            // the same config server.
            RemoteConfigUploader.Upload("Facebook", "{\"Enabled\":false}");
            try
            {
                // The new run picks up the disabled config, and a pause and resume afterwards do
                // not initialize the SDK either.
                TestServers.NewRun();
                Settle();
                Frames.Pause(true);
                Frames.Pause(false);
                Settle();
                Assert.False(_facebook.IsInitialized);
            }
            finally
            {
                RemoteConfigUploader.Upload("Facebook", "{\"Enabled\":true}");
            }
        }

        [Fact]
        public void LoginAskedBeforeTheSdkIsReadyRunsOnceItIs()
        {
            bool? result = null;
            // Called before any frame, while the SDK is not ready; the callback waits, then
            // reports success once the frames have run.
            _facebook.Login(ok => result = ok);
            Assert.Null(result);
            Settle();
            Assert.True(result);
            Assert.True(_facebook.IsLoggedIn);
        }

        [Fact]
        public void SendToSomeoneOutsideTheGraphFails()
        {
            Settle();
            Login();
            // Starts true, so a callback that never ran would also fail the check; id 99 is not in
            // the graph.
            var sent = true;
            _facebook.SendResource("99", "A gift", "Here", RequestType.SentCoins, ok => sent = ok);
            Settle();
            Assert.False(sent);
        }
    }
}
