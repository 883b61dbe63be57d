/*
 * Tests remote configuration: an uploaded section laid over the local notification settings and
 * read by key, an encrypted kept copy that serves while the config server is down, and a kept copy
 * under another secret that is ignored, so gift limits fall back to serialized values.
 * WhileTheServerIsDown disposes the config server, runs the body in a new run and recreates the
 * server on the same port.
 */
using System.IO;
using StandIns;
using TelneDor.Core;
using TelneDor.Services;
using TelneDor.Services.LocalNotification;
using TelneDor.Services.SocialNetworking.Facebook;
using UnityEngine;
using Xunit;

namespace TelneDor.Tests
{
    public class RemoteConfigTests
    {
        public RemoteConfigTests()
        {
            TestServers.NewRun();
        }

        [Fact]
        public void UploadedSectionIsLaidOverTheSettingsAndReadByKey()
        {
            RemoteConfigUploader.Upload("LTNotifications", "{\"enable\":false,\"retentionNotifications\":[{\"title\":\"Back\",\"message\":\"Come back\"}]}");
            TestServers.NewRun();

            var data = NotificationsData.Data;
            // Fields missing from the upload keep their local values, such as pushEnable and
            // retentionDays, while uploaded fields replace theirs.
            Assert.Equal("push-user", data.PushAuthUser);
            Assert.False(data.Config.enable);
            Assert.True(data.Config.pushEnable);
            Assert.Equal(new[] { 1, 3 }, data.Config.retentionDays);
            Assert.Equal("Come back", data.Config.retentionNotifications[0].message);

            var config = RemoteConfig.Get<NotificationsConfig>("LTNotifications");
            Assert.False(config.enable);
            Assert.Equal("Back", config.retentionNotifications[0].title);
            // An unknown section gives null.
            Assert.Null(RemoteConfig.Get<NotificationsConfig>("NoSuchSection"));
        }

        [Fact]
        public void KeptEncryptedCopyServesWhenTheServerIsDown()
        {
            RemoteConfigUploader.Upload("Kept", "{\"enable\":false}");
            TestServers.NewRun();
            Assert.False(RemoteConfig.Get<NotificationsConfig>("Kept").enable);
            var kept = Path.Combine(Application.persistentDataPath, RemoteConfigData.Data.ConfigFileName);
            // The file on disk is encrypted, so the section name is absent from its text.
            Assert.DoesNotContain("Kept", File.ReadAllText(kept));

            WhileTheServerIsDown(() => Assert.False(RemoteConfig.Get<NotificationsConfig>("Kept").enable));
        }

        [Fact]
        public void KeptCopyUnderAnotherSecretCountsAsNoneAndTheGiftLimitsFallBack()
        {
            WhileTheServerIsDown(() =>
            {
                // A kept file under another secret reads as no config, and the gift manager keeps
                // its serialized limit of 3.
                new SaveFile(RemoteConfigData.Data.ConfigFileName, Application.persistentDataPath)
                    .Write("another-secret", "{\"FacebookGifts\":{\"DailyGifts\":9}}");
                Assert.Null(RemoteConfig.Get<NotificationsConfig>("FacebookGifts"));

                var scene = new GameObject("Services");
                scene.AddComponent<FacebookManager>();
                var gifts = scene.AddComponent<FacebookGiftsManager>();
                JsonUtility.FromJsonOverwrite("{\"_dailyGifts\":3}", gifts);
                Assert.Equal(3, gifts.DailyGifts);
                UnityEngine.Object.DestroyImmediate(scene);
            });
        }

        static void WhileTheServerIsDown(System.Action run)
        {
            var port = new System.Uri(TestServers.Config.Url).Port;
            TestServers.Config.Dispose();
            try
            {
                TestServers.NewRun();
                run();
            }
            finally
            {
                // Recreated in finally so later tests have a config server even if the body
                // throws.
                TestServers.Config = new ConfigServer(port);
            }
        }
    }
}
