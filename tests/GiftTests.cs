/*
 * Tests for the gift manager on top of the Facebook manager: asking friends for and sending coins,
 * diamonds and energy, claiming them, per-friend cooldowns and daily quotas, push notifications,
 * duplicate asks, saving and loading, referral rewards and remote limits. The constructor uploads
 * limits of two gifts and two requests a day and a referral gift of 10, links users 2 and 3 as
 * friends, points the HTTP manager at a local push server and logs in as user 1. LoginAs switches
 * player by logging out, replacing the gift manager, changing the graph's device user and logging
 * in.
 */
using System;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using StandIns;
using TelneDor.Core;
using TelneDor.Services;
using TelneDor.Services.Analystics;
using TelneDor.Services.Http;
using TelneDor.Services.SocialNetworking.Facebook;
using UnityEngine;
using Xunit;

namespace TelneDor.Tests
{
    public class GiftTests : IDisposable
    {
        readonly SocialGraph _graph = TestSetup.NewGraph();
        readonly PushServer _push = new PushServer("push-user", "push-pass");
        readonly GameObject _scene = new GameObject("Services");
        readonly FacebookManager _facebook;
        FacebookGiftsManager _gifts;

        public GiftTests()
        {
            TestServers.NewRun();
            // The run started after the upload is the one that serves these limits.
            RemoteConfigUploader.Upload("FacebookGifts", "{\"DailyGifts\":2,\"DailyRequest\":2,\"ReferralGift\":10}");
            TestServers.NewRun();
            FB.LogOut();
            _graph.MakeFriends("2", "3");
            _scene.AddComponent<AnalysticManager>();
            // Written straight into the HTTP manager's serialized field, with the notifications
            // path appended to the server URL.
            JsonUtility.FromJsonOverwrite("{\"_pushServerURL\":\"" + _push.Url + "notifications\"}", _scene.AddComponent<HttpManager>());
            _facebook = _scene.AddComponent<FacebookManager>();
            LoginAs("1");
        }

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(_scene);
            FB.LogOut();
            _push.Dispose();
        }

        static void Settle()
        {
            Frames.Play(5);
        }

        /// <summary>Another player on this device: a new gifts manager, and that player's session.</summary>
        void LoginAs(string id)
        {
            _facebook.Logout();
            // The previous player's manager is destroyed so the new one builds its state from the
            // graph, not from memory.
            UnityEngine.Object.DestroyImmediate(_gifts);
            _gifts = _scene.AddComponent<FacebookGiftsManager>();
            _graph.DeviceUserId = id;
            _facebook.Login(ok => { });
            Settle();
        }

        [Fact]
        public void FriendsAskForAndSendGiftsThatAreReceivedAndClaimed()
        {
            int asked = 0, sent = 0;
            _gifts.RequestCoins("2", () => asked++);
            _gifts.SendDiamonds("2", () => sent++);
            Settle();
            Assert.Equal(1, asked);
            Assert.Equal(1, sent);
            // Of two a day, one request and one gift remain, and friend 2 stays on cooldown for
            // about 24 hours.
            Assert.Equal(1, _gifts.AvailableRequestsCount);
            Assert.Equal(1, _gifts.AvailablesGiftCount);
            Assert.False(_gifts.IsAvailableGift("2"));
            Assert.True(Math.Abs((_gifts.NextAvailableGift("2") - DateTime.UtcNow.AddHours(24)).TotalMinutes) < 1);

            LoginAs("2");
            Assert.True(_gifts.IsRequestAvailable("1"));
            Assert.True(_gifts.IsGiftAvailable("1"));
            // Both rows from user 1 count here; the claim and the coin send below leave none.
            Assert.Equal(2, _gifts.TotalRequestCount);
            Assert.Equal("First Last", _gifts.Gifts.Single().fromName);
            // The diamond gift claims as HardCurrency worth 2, and only once: a second claim gives
            // null.
            var gift = _gifts.ClaimGift("1");
            Assert.Equal(GiftType.HardCurrency, gift.GiftType);
            Assert.Equal(2, gift.Count);
            Assert.Null(_gifts.ClaimGift("1"));

            // Sending coins to user 1 answers their ask, which then stops being available.
            _gifts.SendCoins("1", null);
            Settle();
            Assert.False(_gifts.IsRequestAvailable("1"));
            Assert.Equal(0, _gifts.TotalRequestCount);
            // One notification per ask or send, addressed to the receiver, in send order, carrying
            // the sender's name.
            Assert.Equal(new[]
            {
                "{\"friendId\":\"2\",\"fromName\":\"First Last\",\"type\":\"Request\"}",
                "{\"friendId\":\"2\",\"fromName\":\"First Last\",\"type\":\"Gift\"}",
                "{\"friendId\":\"1\",\"fromName\":\"Ann Lee\",\"type\":\"Gift\"}"
            }, _push.Notifications);

            LoginAs("1");
            Assert.Equal("Ann Lee", _gifts.Gifts.Single().fromName);
            Assert.Equal(100, _gifts.ClaimGift("2").Count);
        }

        [Fact]
        public void CooldownAndQuotaRefuseASendAndAFailedSendFreesItsSlot()
        {
            var sent = 0;
            // With two sends a day: energy to 2 takes a slot, coins to 2 hits 2's cooldown, energy
            // to 99 takes the last slot, and energy to 3 hits the quota. After the frames the send
            // to 99 has failed and given its slot back, and it left no cooldown.
            _gifts.SendEnergy("2", () => sent++);
            _gifts.SendCoins("2", () => sent++);
            _gifts.SendEnergy("99", () => sent++);
            Assert.Equal(0, _gifts.AvailablesGiftCount);
            _gifts.SendEnergy("3", () => sent++);
            Settle();
            Assert.Equal(1, sent);
            Assert.Equal(1, _gifts.AvailablesGiftCount);
            Assert.Equal(DateTime.MinValue, _gifts.NextAvailableGift("99"));
            _gifts.SendEnergy("3", () => sent++);
            Settle();
            Assert.Equal(2, sent);
        }

        [Fact]
        public void RefusedNotificationIsLoggedNotThrown()
        {
            using (var other = new PushServer("someone", "else"))
            {
                // The push URL now points to a server with other credentials, which stores
                // nothing, yet the gift send still completes its callback.
                JsonUtility.FromJsonOverwrite("{\"_pushServerURL\":\"" + other.Url + "\"}", Singleton<HttpManager>.Instance);
                var sent = 0;
                _gifts.SendDiamonds("2", () => sent++);
                Settle();
                Assert.Equal(1, sent);
                Assert.Empty(other.Notifications);
            }
        }

        [Fact]
        public void DuplicateAskFromTheSameFriendIsDeletedNotStoredAndARowOfAnotherKindIsSkipped()
        {
            // Two asks from user 1 to 2, then a raw app request of another kind.
            _facebook.SendResource("2", "Help me!", "Please give me coins", RequestType.AskForCoins, ok => { });
            _facebook.SendResource("2", "Help me!", "Please give me energy", RequestType.AskForEnergy, ok => { });
            FB.AppRequest("Join my team", new[] { "2" }, data: "JoinTeam");
            Settle();
            LoginAs("2");
            // User 2's manager keeps only the first ask; the graph then holds two rows, so the
            // duplicate was deleted and the other kind left in place.
            Assert.Equal("Please give me coins", _gifts.Requests.Single().message);
            var rows = 0;
            _facebook.GetRequest(data => rows = data.Count);
            Settle();
            Assert.Equal(2, rows);
        }

        [Fact]
        public void SavedStateLoadsIntoANewManagerAndAPassedCooldownFreesItsSlot()
        {
            // Builds state to save: user 2 receives an ask and a gift, sends coins to 3 and
            // invites 3, raising DataSaveRequest once.
            _gifts.RequestEnergy("2", null);
            _gifts.SendDiamonds("2", null);
            Settle();
            LoginAs("2");
            _gifts.SendCoins("3", null);
            var saves = 0;
            _gifts.DataSaveRequest += () => saves++;
            _graph.InvitePicks.Add("3");
            _gifts.InviteFriends(null);
            Settle();
            Assert.Equal(1, saves);
            var saved = (SaveObject)_gifts.Save(null);
            ((SaveObject)saved["OutgoingGifts"])["9"] = DateTime.UtcNow.AddMinutes(-1).SaveDateTime();
            var bytes = new SaveDocument(saved).ToRawBytes();

            // After logout the new manager gets its state only from the serialized bytes.
            _facebook.Logout();
            var loaded = _scene.AddComponent<FacebookGiftsManager>();
            loaded.Load(SaveDocument.FormRawBytes(bytes).Root, null);
            Assert.Equal("Please give me energy", loaded.Requests.Single().message);
            Assert.True(loaded.Requests.Single().IsAskfor);
            Assert.False(loaded.Gifts.Single().IsAskfor);
            // The restored cooldown for 3 matches the live one to within a millisecond.
            Assert.True((loaded.NextAvailableGift("3") - _gifts.NextAvailableGift("3")).Duration() < TimeSpan.FromMilliseconds(1));
            Assert.False(loaded.IsAvailableGift("3"));
            // The expired entry for 9 is free, and only the send to 3 counts, leaving one of the
            // two daily gifts.
            Assert.True(loaded.IsAvailableGift("9"));
            Assert.Equal(1, loaded.AvailablesGiftCount);
            _facebook.Login(ok => { });
            Settle();
            Assert.Equal(new[] { "3" }, loaded.ReferralsJoined);
        }

        [Fact]
        public void InvitedFriendsWhoJoinedAreRewardedOnce()
        {
            _graph.InvitePicks.AddRange(new[] { "3", "4" });
            var invited = false;
            _gifts.InviteFriends(ok => invited = ok);
            Settle();
            Assert.True(invited);
            var joined = _gifts.ReferralsJoined.ToList();
            Assert.Equal(new[] { "3" }, joined);
            // Collecting pays the uploaded referral gift of 10 and empties the joined list.
            var gift = _gifts.CollectGiftForReferrals(joined);
            Assert.Equal(GiftType.HardCurrency, gift.GiftType);
            Assert.Equal(10, gift.Count);
            Assert.Empty(_gifts.ReferralsJoined);
        }

        [Fact]
        public void UploadedLimitsAreTheOnesDailyGiftsReads()
        {
            // Overwrites the serialized limits and runs the private UpdateConfig through
            // reflection; after a new run, a fresh manager reads these values.
            JsonUtility.FromJsonOverwrite("{\"_dailyGifts\":7,\"_dailyRequest\":6,\"_referralGift\":5}", _gifts);
            typeof(FacebookGiftsManager).GetMethod("UpdateConfig", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_gifts, null);
            TestServers.NewRun();
            var fresh = _scene.AddComponent<FacebookGiftsManager>();
            Assert.Equal(7, fresh.DailyGifts);
            Assert.Equal(6, fresh.DailyRequest);
            Assert.Equal(5, fresh.ReferralGift);

            // A new upload and run change the limit of the existing manager too, so with zero a
            // day no slot is free.
            RemoteConfigUploader.Upload("FacebookGifts", "{\"DailyGifts\":0}");
            TestServers.NewRun();
            Assert.Equal(0, fresh.DailyGifts);
            Assert.Equal(0, fresh.AvailablesGiftCount);
            Assert.False(fresh.IsAvailableGift("2"));
        }
    }
}
