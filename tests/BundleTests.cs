using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using TelneDor.Core;
using TelneDor.Core.AssetBundles;
using UnityEngine;
using Xunit;

namespace TelneDor.Tests
{
    public class BundleTests
    {
        readonly string _folder = TestSetup.NewFolder();
        readonly Manifest _manifest = new Manifest();

        Bundle Write(string name, int size)
        {
            var bytes = new byte[size];
            new System.Random(size).NextBytes(bytes);
            File.WriteAllBytes(Path.Combine(_folder, name), bytes);
            var crc = new SaveStream.Crc32();
            crc.Add(bytes, 0, size);
            var bundle = new Bundle { Name = name, Hash = Guid.NewGuid().ToString("N"), CRC = crc.Value, Size = size };
            _manifest.Add(bundle);
            return bundle;
        }

        /// <summary>
        /// Up to 200 frames of 0.1 s game time with 10 ms sleeps between them, about 2 s of real
        /// time, before the final assert fails.
        /// </summary>
        static void PlayUntil(Func<bool> done)
        {
            for (var i = 0; i < 200 && !done(); ++i)
            {
                Frames.Play();
                Thread.Sleep(10);
            }
            Assert.True(done());
        }

        CompositeBundleDownloader Downloader(params Bundle[] bundles)
        {
            // The trailing slash lets bundle names be appended to the folder's URI.
            return new CompositeBundleDownloader(new Bundles(_manifest, new Uri(_folder).AbsoluteUri + "/"), bundles);
        }

        [Fact]
        public void GroupIsDownloadedCachedLoadedAndUncached()
        {
            var weapons = Write("weapons-" + Guid.NewGuid().ToString("N"), 1000);
            var levels = Write("levels-" + Guid.NewGuid().ToString("N"), 3000);
            var downloader = Downloader(weapons, levels);
            Assert.True(downloader.IsValid);
            Assert.False(downloader.IsCached);
            Assert.Equal(BundlesDownloadState.Status.Downloading, downloader.downloadState.CurrentStatus);
            // 1000 + 3000 bytes, from the manifest sizes, before anything is read.
            Assert.Equal(4000, downloader.downloadState.TotalSize);
            Assert.Equal(0, downloader.downloadState.AvailabSize);

            downloader.Cache();
            PlayUntil(() => downloader.IsCached);
            var state = downloader.downloadState;
            Assert.Equal(BundlesDownloadState.Status.Cached, state.CurrentStatus);
            Assert.Equal(4000, state.AvailabSize);
            Assert.Equal(1f, state.Progress);
            // Cached but not loaded: IsReady needs a Request that returns true.
            Assert.False(downloader.IsReady);

            PlayUntil(() => downloader.Request());
            Assert.True(downloader.IsReady);

            downloader.Uncache();
            Assert.False(downloader.IsReady);
            Assert.False(downloader.IsCached);
            Assert.False(Caching.IsVersionCached(levels.Name, levels.Hash128));
        }

        [Fact]
        public void MissingFileFailsEmptyGroupHasNoBundlesAndUnknownBundleIsInvalid()
        {
            var missing = Write("missing-" + Guid.NewGuid().ToString("N"), 10);
            // The bundle stays in the manifest while its file is gone, so only the read fails.
            File.Delete(Path.Combine(_folder, missing.Name));
            var downloader = Downloader(missing);
            downloader.Cache();
            PlayUntil(() => downloader.downloadState.CurrentStatus != BundlesDownloadState.Status.Downloading);
            Assert.Equal(BundlesDownloadState.Status.ErrorDownloadFailed, downloader.downloadState.CurrentStatus);
            Assert.False(downloader.Request());

            Assert.Equal(BundlesDownloadState.Status.ErrorNoBundles, Downloader().downloadState.CurrentStatus);
            // A bundle that was never added to the manifest makes the whole group invalid.
            Assert.False(Downloader(missing, new Bundle { Name = "elsewhere" }).IsValid);
        }

        [Fact]
        public void CorruptDownloadFailsAndIsRetriedOnceTheStateStopsWaiting()
        {
            var bundle = Write("corrupt-" + Guid.NewGuid().ToString("N"), 100);
            bundle.CRC ^= 1;
            var downloader = Downloader(bundle);
            downloader.Cache();
            PlayUntil(() => downloader.downloadState.CurrentStatus == BundlesDownloadState.Status.ErrorDownloadFailed);

            bundle.CRC ^= 1;
            downloader.Cache();
            // Right after a failure, Cache does not retry; 25 frames of 0.1 s pass 2.5 s of game
            // time, which the test expects to be enough for the failed state to stop waiting.
            Assert.Equal(BundlesDownloadState.Status.ErrorDownloadFailed, downloader.downloadState.CurrentStatus);
            Frames.Play(25);
            downloader.Cache();
            PlayUntil(() => downloader.IsCached);
        }

        /// <summary>
        /// Counts the private queue of the first active T through reflection, or gives 0 when no
        /// such component exists.
        /// </summary>
        static int Queued<T>(string field) where T : MonoBehaviour
        {
            var disposer = UnityEngine.Object.FindObjectOfType<T>();
            return disposer == null ? 0 : ((ICollection)typeof(T).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(disposer)).Count;
        }

        [Fact]
        public void RequestsAndLoadsThatTheirStateReplacedWithinAFrameAreStillDisposed()
        {
            var downloader = Downloader(Write("again-" + Guid.NewGuid().ToString("N"), 10));
            downloader.Cache();
            // SpinWait plays no frames, so no component's Update runs and the uncache, the new
            // cache and both downloaders below all fall in one frame.
            Assert.True(SpinWait.SpinUntil(() => downloader.IsCached, TimeSpan.FromSeconds(10)));
            downloader.Uncache();
            downloader.Cache();

            var shared = Write("shared-" + Guid.NewGuid().ToString("N"), 10);
            File.Delete(Path.Combine(_folder, shared.Name));
            shared.Included = true;
            var control = new Bundles(_manifest, new Uri(_folder).AbsoluteUri + "/");
            var first = new CompositeBundleDownloader(control, new[] { shared });
            Assert.True(SpinWait.SpinUntil(() => !first.Request() && first.downloadState.CurrentStatus == BundlesDownloadState.Status.ErrorDownloadFailed, TimeSpan.FromSeconds(10)));
            // A second downloader for the same bundle on the same Bundles replaces the state that
            // the first one left.
            new CompositeBundleDownloader(control, new[] { shared }).Request();

            // Once frames play, both disposers' queues must be empty.
            PlayUntil(() => Queued<UnityWebRequestDisposer>("_requestToDispose") == 0 && Queued<WWWDisposer>("_wwwsToDispose") == 0);
        }
    }
}
