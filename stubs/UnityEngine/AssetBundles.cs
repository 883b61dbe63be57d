// Stand-in of the Unity engine's asset bundle download, cache and load. An asset bundle here is just the downloaded file's bytes.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Hashing;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        /// <summary>
        /// The argument is ignored; Unity, given true, also destroys the objects loaded from the
        /// bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            DestroyImmediate(this);
        }
    }

    /// <summary>Holds what was downloaded, by the URL's file name and the hash, for the life of the process.</summary>
    public static class Caching
    {
        static readonly ConcurrentDictionary<string, byte[]> cache = new ConcurrentDictionary<string, byte[]>();

        public static bool ready { get { return true; } }

        static string Key(string url, Hash128 hash)
        {
            return Path.GetFileName(url) + "/" + hash;
        }

        public static bool IsVersionCached(string url, Hash128 hash)
        {
            return cache.ContainsKey(Key(url, hash));
        }

        public static bool ClearCachedVersion(string assetBundleName, Hash128 hash)
        {
            byte[] removed;
            return cache.TryRemove(Key(assetBundleName, hash), out removed);
        }

        internal static void Store(string url, Hash128 hash, byte[] bytes)
        {
            cache[Key(url, hash)] = bytes;
        }
    }

    /// <summary>Loads an asset bundle from the cache, downloading it first when it is not there.</summary>
    public class WWW : IDisposable
    {
        readonly string _url;
        readonly Hash128 _hash;
        readonly UnityWebRequest _download;
        AssetBundle _assetBundle;

        WWW(string url, Hash128 hash, uint crc)
        {
            _url = url;
            _hash = hash;
            if (!Caching.IsVersionCached(url, hash))
            {
                _download = UnityWebRequest.GetAssetBundle(url, hash, crc);
                _download.SendWebRequest();
            }
        }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc)
        {
            return new WWW(url, hash, crc);
        }

        public bool isDone { get { return _download == null || _download.isDone; } }

        /// <summary>
        /// Only 0 or 1 here, while Unity's reports fractions during a download.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }

        public AssetBundle assetBundle
        {
            get
            {
                if (_assetBundle == null && isDone && Caching.IsVersionCached(_url, _hash)) _assetBundle = new AssetBundle();
                return _assetBundle;
            }
        }

        /// <summary>
        /// Does nothing here, while Unity's releases the request.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Downloads an asset bundle from a file:// or http:// URL into the cache, checking its CRC when one is given.</summary>
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly string _url;
        readonly Hash128 _hash;
        readonly uint _crc;
        volatile bool _isDone;

        UnityWebRequest(string url, Hash128 hash, uint crc)
        {
            _url = url;
            _hash = hash;
            _crc = crc;
        }

        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
        {
            return new UnityWebRequest(uri, hash, crc);
        }

        public bool isDone { get { return _isDone; } }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public ulong downloadedBytes { get; private set; }

        /// <summary>
        /// Returns nothing here, while Unity's returns an async operation to wait on.
        /// </summary>
        public void SendWebRequest()
        {
            Task.Run(async () =>
            {
                try
                {
                    var uri = new Uri(_url);
                    var bytes = uri.IsFile ? await File.ReadAllBytesAsync(uri.LocalPath) : await client.GetByteArrayAsync(uri);
                    downloadedBytes = (ulong)bytes.Length;
                    if (_crc != 0 && Crc32.HashToUInt32(bytes) != _crc) error = "CRC Mismatch";
                    else Caching.Store(_url, _hash, bytes);
                }
                catch (HttpRequestException e)
                {
                    error = e.Message;
                    isNetworkError = e.StatusCode == null;
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                _isDone = true;
            });
        }

        public void Dispose()
        {
        }
    }
}
