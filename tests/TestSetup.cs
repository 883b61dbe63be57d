using System;
using System.IO;
using Facebook.Unity;
using Xunit;

// The engine stand-in is one process-wide scene, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelneDor.Tests
{
    static class TestSetup
    {
        public static string NewFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), "telnedor-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>A new graph for the Facebook stand-in: user 1 signs in on this device, with friends 2 and 3.</summary>
        public static SocialGraph NewGraph()
        {
            var graph = FB.Graph = new SocialGraph();
            graph.AddUser("1", "First", "Last", "first@example.com");
            graph.AddUser("2", "Ann", "Lee", "ann@example.com");
            graph.AddUser("3", "Bob", "Ray", "bob@example.com");
            graph.AddUser("4", "Cat", "Poe", "cat@example.com");
            graph.MakeFriends("1", "2");
            graph.MakeFriends("1", "3");
            graph.DeviceUserId = "1";
            return graph;
        }
    }
}
