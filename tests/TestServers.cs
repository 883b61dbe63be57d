using System;
using System.IO;
using System.Reflection;
using StandIns;
using TelneDor.Services;
using TelneDor.Services.LocalNotification;

namespace TelneDor.Tests
{
    /// <summary>
    /// The stand-in servers on loopback, and the settings assets in the Resources folder beside the tests that point
    /// the code at them. Written once, before the settings are first read.
    /// </summary>
    static class TestServers
    {
        public static ConfigServer Config = new ConfigServer();

        static TestServers()
        {
            var resources = Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Resources")).FullName;
            File.WriteAllText(Path.Combine(resources, "RemoteConfigData.json"),
                "{\"_serverURL\":\"" + Config.Url + "configs.json\",\"_uploaderURL\":\"" + Config.Url + "configs/\",\"_configSecret\":\"test-secret\"}");
            File.WriteAllText(Path.Combine(resources, "NotificationsData.json"),
                "{\"Config\":{\"retentionDays\":[1,3]},\"PushAuthUser\":\"push-user\",\"PushAuthPass\":\"push-pass\"}");
        }

        /// <summary>Forgets the fetched remote config and the loaded settings, as a new run of the game would.</summary>
        public static void NewRun()
        {
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
            typeof(RemoteConfig).GetField("_config", flags).SetValue(null, null);
            typeof(RemoteConfigData).GetField("_data", flags).SetValue(null, null);
            typeof(NotificationsData).GetField("m_data", flags).SetValue(null, null);
        }
    }
}
