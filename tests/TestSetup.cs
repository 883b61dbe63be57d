using System;
using System.IO;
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
    }
}
