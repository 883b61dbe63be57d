/*
 * Tests a pooled audio emitter that despawns after its sound stops, and the NTP clock against a
 * local server and an unresolvable host. A Clock subclass exposes the protected single-server
 * query so a test can aim it at loopback and count the sockets that failed exchanges leave open.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using StandIns;
using TelneDor.Core.Ntp;
using TelneDor.Core.Pool;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace TelneDor.Tests
{
    public class PoolAndClockTests
    {
        [Fact]
        public void AudioEmitterDespawnsItselfOnceItsSoundHasStopped()
        {
            var emitter = new GameObject("emitter");
            var audio = emitter.AddComponent<AudioSource>();
            // 22050 samples at 44100 Hz make half a second of sound.
            audio.clip = AudioClip.Create("shot", 22050, 1, 44100, false);
            var poolable = emitter.AddComponent<LeanPoolable>();
            poolable.OnDespawn = new UnityEvent();
            var despawns = 0;
            poolable.OnDespawn.AddListener(() => despawns++);
            emitter.AddComponent<LeanPoolableAudioSource>();
            audio.Play();

            // Frames add up: still playing at 4, stopped at 14 yet active with no despawn,
            // inactive by 26, OnDespawn raised once by 46.
            Frames.Play(4);
            Assert.True(audio.isPlaying);
            Assert.True(emitter.activeSelf);
            Frames.Play(10);
            Assert.False(audio.isPlaying);
            Assert.True(emitter.activeSelf);
            Assert.Equal(0, despawns);
            Frames.Play(12);
            Assert.False(emitter.activeSelf);
            Frames.Play(20);
            Assert.Equal(1, despawns);
            UnityEngine.Object.DestroyImmediate(emitter);
        }

        class Clock : NtpClock
        {
            public void Ask(IPAddress address)
            {
                AcquireServerAction(address);
            }
        }

        [Fact]
        public void ClockTakesTheServerTimeAndRefusesOneBefore2017()
        {
            var clock = new Clock();
            using (var server = new NtpServer(IPAddress.Loopback))
            {
                clock.Ask(IPAddress.Loopback);
                Assert.True(clock.Ready);
                Assert.True(Math.Abs((clock.ServerTime - DateTime.UtcNow).TotalSeconds) < 1);

                server.Time = new DateTime(2030, 6, 1, 12, 0, 0, 500, DateTimeKind.Utc);
                clock.Ask(IPAddress.Loopback);
                // The server time is taken exactly, milliseconds included.
                Assert.Equal(server.Time, clock.ServerTime);

                server.Time = new DateTime(2016, 12, 31, 0, 0, 0, DateTimeKind.Utc);
                clock.Ask(IPAddress.Loopback);
                // An earlier server time leaves the clock not Ready.
                Assert.False(clock.Ready);
            }

            // With no server left to answer, each exchange throws and still closes its socket.
            Func<int> openSockets = () => new DirectoryInfo("/proc/self/fd").GetFileSystemInfos().Count(fd => fd.LinkTarget != null && fd.LinkTarget.StartsWith("socket:"));
            // Counts open sockets through /proc, so it needs Linux; 10 failed exchanges may leave
            // fewer than 5 behind.
            var before = openSockets();
            for (var i = 0; i < 10; ++i)
                Assert.ThrowsAny<SocketException>(() => clock.Ask(IPAddress.Loopback));
            Assert.True(openSockets() - before < 5);
        }

        [Fact]
        public void SyncWhoseHostCannotBeLookedUpWarnsAndStaysNotReady()
        {
            var text = new StringWriter();
            // Sync warns while the test is polling, so reads take the same lock the synchronized
            // writer uses.
            var output = TextWriter.Synchronized(text);
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                var clock = new NtpClock();
                // No host can be looked up; a line containing Warning: must appear within a
                // minute, and Ready stays false.
                clock.Sync();
                Assert.True(SpinWait.SpinUntil(() => { lock (output) return text.ToString().Contains("Warning:"); }, TimeSpan.FromSeconds(60)));
                Assert.False(clock.Ready);
            }
            finally
            {
                Console.SetOut(console);
            }
        }
    }
}
