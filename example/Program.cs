// The example: plays the engine's part for a scene that holds the game's services, with the stand-in servers on
// loopback and the settings pointed at them, then logs in to Facebook and sends one gift.
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using StandIns;
using TelneDor.Services.Analystics;
using TelneDor.Services.Http;
using TelneDor.Services.SocialNetworking.Facebook;
using UnityEngine;

using (var config = new ConfigServer())
using (var push = new PushServer("example-user", "example-pass"))
{
    // Writes settings JSON into a Resources folder beside the binary: RemoteConfigData reads
    // configs.json on the config server as its server URL and configs/ there as its uploader URL.
    var resources = Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Resources")).FullName;
    File.WriteAllText(Path.Combine(resources, "RemoteConfigData.json"),
        "{\"_serverURL\":\"" + config.Url + "configs.json\",\"_uploaderURL\":\"" + config.Url + "configs/\"}");
    // The pair given to PushServer above; HttpManager sends it as Basic authorization with each
    // gift notification.
    File.WriteAllText(Path.Combine(resources, "NotificationsData.json"), "{\"PushAuthUser\":\"example-user\",\"PushAuthPass\":\"example-pass\"}");

    FB.Graph.AddUser("1", "Ada", "Stone", "ada@example.com");
    FB.Graph.AddUser("2", "Ben", "Hill", "ben@example.com");
    // MakeFriends links both ways, so each user lists the other under me/friends.
    FB.Graph.MakeFriends("1", "2");
    // Without this, the stub's LogIn answers with the error that nobody signs in on this device.
    FB.Graph.DeviceUserId = "1";

    var scene = new GameObject("Services");
    scene.AddComponent<AnalysticManager>();
    // Overwrites HttpManager's private serialized _pushServerURL, replacing its default URL with
    // the local push server.
    JsonUtility.FromJsonOverwrite("{\"_pushServerURL\":\"" + push.Url + "notifications\"}", scene.AddComponent<HttpManager>());
    var facebook = scene.AddComponent<FacebookManager>();
    var gifts = scene.AddComponent<FacebookGiftsManager>();
    JsonUtility.FromJsonOverwrite("{\"_dailyGifts\":5,\"_dailyRequest\":5}", gifts);
    Frames.Play(3);

    // The FB stub answers only from FacebookCallbacks.Update, so this callback waits for the
    // frames played after it.
    facebook.Login(ok => Console.WriteLine("Logged in: " + ok));
    Frames.Play(5);
    Console.WriteLine("Local user: " + facebook.LocalUser.Name + "; friends: " + string.Join(", ", facebook.Friends.Select(f => f.Name)));

    gifts.SendCoins("2", () => Console.WriteLine("Gift of coins sent to " + facebook.GetFriend("2").Name));
    Frames.Play(5);
    Console.WriteLine("Gifts left today: " + gifts.AvailablesGiftCount + "; next gift to Ben at " + gifts.NextAvailableGift("2").ToString("u"));
    Console.WriteLine("Push server got: " + string.Join(", ", push.Notifications));
}
