/*
 * Unit tests for core helpers: preferences saved and restored through save documents, date-change
 * detection, epoch conversion, the keychain, the component singleton, the class pool, bundle
 * manifest lookups, wheel configuration and social requests. Several tests work on static state
 * such as PlayerPrefs, the pool and the singleton, and check that state step by step as they
 * change it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TelneDor.Core;
using TelneDor.Core.AssetBundles;
using TelneDor.Core.Pool;
using TelneDor.Services.RemoteNitification;
using TelneDor.Services.SocialNetworking;
using TelneDor.Services.Wheel;
using UnityEngine;
using Xunit;

namespace TelneDor.Tests
{
    public class CoreTests
    {
        [Fact]
        public void CustomPrefsTravelInASaveValueAndTakeTheOldPlayerPrefsKeyOver()
        {
            // Written through PlayerPrefs alone; the last assertions expect it back through
            // CustomPrefs once the saved bytes are loaded.
            PlayerPrefs.SetInt("ShowedControlsPopup", 1);
            CustomPrefs.SetInt("level", 4);
            CustomPrefs.SetString("hero", "Ann");
            CustomPrefs.SetFloat("volume", 0.5f);
            // Serialized to raw bytes so the load below reads a copy, not the live save object.
            var saved = new SaveDocument((SaveObject)CustomPrefs.Save()).ToRawBytes();

            CustomPrefs.SetInt("level", 9);
            CustomPrefs.SetString("hero", "Bob");
            // A SaveString is not a save object; loading it changes nothing, so level stays 9 and
            // the old key is still not reported.
            CustomPrefs.Load(new SaveString("not prefs"));
            Assert.Equal(9, CustomPrefs.GetInt("level"));
            Assert.False(CustomPrefs.HasKey("ShowedControlsPopup"));

            // The bytes from before the edits bring back the saved values.
            CustomPrefs.Load(SaveDocument.FormRawBytes(saved).Root);
            Assert.Equal(4, CustomPrefs.GetInt("level"));
            Assert.Equal("Ann", CustomPrefs.GetString("hero"));
            Assert.Equal(0.5f, CustomPrefs.GetFloat("volume"));
            Assert.Equal(1, CustomPrefs.GetInt("ShowedControlsPopup"));
            Assert.Equal(7, CustomPrefs.GetInt("missing", 7));
        }

        [Fact]
        public void DateChangeIsSeenSinceTheLastValidation()
        {
            // Each check uses a new detector, so what ValidateDate records lives in PlayerPrefs
            // under the key read below, not in the instance.
            new DateChangedDetector().ValidateDate();
            Assert.True(new DateChangedDetector().IsDateSameSinceLastValidation());
            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(11));
            Assert.True(new DateChangedDetector().IsDateSameSinceLastValidation());
            var validated = DateTime.Parse(PlayerPrefs.GetString("AppDateTimeBoot"));
            // Moving the stored time back an hour makes the next check report a change.
            PlayerPrefs.SetString("AppDateTimeBoot", validated.AddHours(-1).ToString());
            Assert.False(new DateChangedDetector().IsDateSameSinceLastValidation());
        }

        [Fact]
        public void DatesConvertToAndFromEpoch()
        {
            // One second and 500 ms past the epoch: ToEpoch drops the milliseconds to give
            // 1577836801, ToMillis keeps them as 1577836801500.
            var date = new DateTime(2020, 1, 1, 0, 0, 1, 500, DateTimeKind.Utc);
            Assert.Equal(1577836801L, date.ToEpoch());
            Assert.Equal(1577836801500L, date.ToMillis());
            Assert.Equal(date, DateTimeExtensions.FromEpochMillis(1577836801500L));
            Assert.Equal(date.AddMilliseconds(-500), DateTimeExtensions.FromEpoch(1577836801L));
        }

        [Fact]
        public void KeychainStringIsKept()
        {
            KeychainAccess.SetKeychainString("token-1");
            Assert.Equal("token-1", KeychainAccess.GetKeychainString());
        }

        [Fact]
        public void ManagerIsFoundRefusesADuplicateAndClearsOnDestroy()
        {
            var first = new GameObject("first").AddComponent<RemoteNotificationManager>();
            // Setting Instance to null does not keep it null; the next read finds the existing
            // component again.
            Singleton<RemoteNotificationManager>.Instance = null;
            Assert.Same(first, Singleton<RemoteNotificationManager>.Instance);

            var second = new GameObject("second");
            // A second manager throws on AddComponent, and Get still returns the first.
            Assert.Throws<UnityException>(() => second.AddComponent<RemoteNotificationManager>());
            UnityEngine.Object.DestroyImmediate(second);
            Assert.Same(first, Singleton<RemoteNotificationManager>.Get());

            // Destroying the owner clears the singleton, so Instance stays null rather than
            // finding an object.
            UnityEngine.Object.DestroyImmediate(first.gameObject);
            Assert.False(Singleton<RemoteNotificationManager>.IsVaild);
            Assert.Null(Singleton<RemoteNotificationManager>.Instance);
        }

        [Fact]
        public void ClassPoolReusesDespawnedObjects()
        {
            Assert.Null(LeanClassPool<StringBuilder>.Spawn());
            var a = new StringBuilder("a");
            var b = new StringBuilder("b");
            LeanClassPool<StringBuilder>.Despawn(a);
            // The despawn callback makes b "b!" before it is spawned again.
            LeanClassPool<StringBuilder>.Despawn(b, sb => sb.Append("!"));
            // A lambda returning bool acts as a filter: a is picked even though b was pooled after
            // it.
            Assert.Same(a, LeanClassPool<StringBuilder>.Spawn(sb => sb.ToString() == "a"));
            Assert.Null(LeanClassPool<StringBuilder>.Spawn(sb => sb.Length > 5));
            // Append returns a StringBuilder, not a bool, so this lambda is a callback run on the
            // spawned object rather than a filter.
            Assert.Same(b, LeanClassPool<StringBuilder>.Spawn(sb => sb.Append("?")));
            Assert.Equal("b!?", b.ToString());
            Assert.Null(LeanClassPool<StringBuilder>.Spawn());
        }

        [Fact]
        public void ManifestLooksUpBundlesAssetsAndScenes()
        {
            var manifest = new Manifest();
            Assert.False(manifest.IsLoaded);
            manifest.Bundles.Add(new Bundle { Name = "Weapons", Assets = new List<string> { "Rifle.prefab" } });
            manifest.Bundles.Add(new Bundle { Name = "Levels", IsScene = true, Assets = new List<string> { "Desert" } });
            // Lookups find nothing until Setup has run.
            Assert.Null(manifest.Get("Weapons"));
            manifest.Setup();
            Assert.Equal("Weapons", manifest.Get("Weapons").Name);
            // Get matches names exactly; GetFromList, FindBundleAsset, FindBundleScene and
            // BundleExists ignore case.
            Assert.Null(manifest.Get("weapons"));
            Assert.Equal("Weapons", manifest.GetFromList("weapons").Name);
            Assert.Equal("Weapons", manifest.FindBundleAsset("rifle.PREFAB").Name);
            Assert.Null(manifest.FindBundleAsset("desert"));
            Assert.Equal("Levels", manifest.FindBundleScene("desert").Name);
            Assert.True(manifest.BundleExists("LEVELS"));
            Assert.False(manifest.BundleExists("Music"));
        }

        [Fact]
        public void WheelSettingsGiveItemsPercentageAndQuantityPerLevel()
        {
            // The JSON fills private serialized fields: one level-2 category with two items, the
            // second without an item id.
            var config = JsonUtility.FromJson<WheelConfig>("{\"_extraSpinCost\":5,\"_categorys\":[{\"_level\":2,\"_percentage\":12.5,\"_quantity\":3," +
                "\"_items\":[{\"_quantity\":50,\"_itemType\":1,\"_itemId\":\"gem\"},{\"_quantity\":1,\"_itemType\":3}]}]}");
            Assert.Equal(5, config.ExtraSpinCost);
            Assert.Equal(3, config.ExtraSpinQuantity);
            Assert.Equal(8, config.WheelItemCount);
            // The level-2 category is what WheelLevel.Rich reads, and item type 1 comes back as
            // HardCurrency.
            var items = config.GetWeelData(WheelLevel.Rich);
            Assert.Equal(2, items.Count);
            Assert.Equal(WheelType.HardCurrency, items[0].WheelType);
            Assert.Equal("gem", items[0].ItemId);
            Assert.Equal(50, items[0].Quantity);
            Assert.Equal(12.5f, config.GetWheelPercentage(WheelLevel.Rich));
            Assert.Equal(3, config.GetWheelQuantities(WheelLevel.Rich));

            // A level with no category gives null items and zero percentage and quantity.
            Assert.Null(config.GetWeelData(WheelLevel.Cheap));
            Assert.Equal(0, config.GetWheelPercentage(WheelLevel.Cheap));
            Assert.Equal(0, config.GetWheelQuantities(WheelLevel.Cheap));
        }

        [Fact]
        public void RequestKeepsItsTimeAndTellsAsksFromGifts()
        {
            var time = new DateTime(2024, 5, 6, 7, 8, 9);
            var request = new Request { requesType = RequestType.SentCoins, createdTime = time };
            // A JsonUtility round trip must keep createdTime exactly.
            var copy = JsonUtility.FromJson<Request>(JsonUtility.ToJson(request));
            Assert.Equal(time, copy.createdTime);
            Assert.False(copy.IsAskfor);
            Assert.True(new Request { requesType = RequestType.AskForDiamonds }.IsAskfor);
            Assert.True(new Request { requesType = RequestType.AskForEnergy }.IsAskfor);
            Assert.True((DateTime.UtcNow - new Request().createdTime).TotalSeconds < 5);
        }
    }
}
