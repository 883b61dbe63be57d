/*
 * Tracks the runtime state of one bundle, deriving its status from which fields are set. A
 * non-null AssetBundle means ready, a cached bundle with a www means loading, and an uncached
 * bundle with a unityWebRequest means downloading. Assigning LastError stamps the time, which
 * makes Waiting true for two seconds and gives a pause before retrying. SetReady stores the loaded
 * bundle, while Unload releases it and clears Requested so the bundle can be requested again.
 */
using UnityEngine;

namespace TelneDor.Core.AssetBundles
{
    public class BundlesState
    {
        public enum Error
        {
            None,
            NoInternetConnection,
            // In case there is no internet connection.
            DownloadFailed,
            InvalidBundle
            // Bundle might be invalid. Can not be loaded. Usually caused of invalid caching.
        }

        public enum Status
        {
            Unknown,
            Downloading,
            Cached,
            Loading,
            Ready
        }

        Error _lastError;
        /// <summary>
        /// Written only by the LastError setter.
        /// </summary>
        float _lastTryTime;
        public Bundle Bundle;
        public WWW www;
        public UnityEngine.Networking.UnityWebRequest unityWebRequest;
        public bool Requested;
        public AssetBundle AssetBundle;
        public float LastUseTime;

        public Error LastError
        {
            get { return _lastError; }
            set
            {
                _lastError = value;
                _lastTryTime = Time.realtimeSinceStartup;
            }
        }

        public bool Waiting
        {
            // Any assignment to LastError starts this window, including the None assignment in
            // SetReady. For example, an error at 10.0s keeps Waiting true until 12.0s.
            get { return Time.realtimeSinceStartup < _lastTryTime + 2.0f; }
        }

        public bool IsReady
        {
            get { return AssetBundle != null; }
        }

        public Status CurrentStatus
        {
            get
            {
                // Checks run from the most advanced state down. Both IsLoading and IsDownloading
                // consult IsCached, so a cached bundle that still has a unityWebRequest reports
                // Loading or Cached, never Downloading.
                if (IsReady) return Status.Ready;
                if (IsLoading) return Status.Loading;
                if (IsDownloading) return Status.Downloading;
                if (IsCached) return Status.Cached;
                return Status.Unknown;
            }
        }

        public bool IsLoading
        {
            get { return IsCached && www != null; }
        }

        public bool IsCached
        {
            // Included bundles count as cached without querying Unity's cache, and the version
            // lookup runs only once Caching.ready is true.
            get { return IsReady || Bundle.Included || (Caching.ready && Caching.IsVersionCached(Bundle.Name, Bundle.Hash128)); }
        }

        public bool IsDownloading
        {
            get { return !IsCached && unityWebRequest != null; }
        }

        public long AvailabeSize
        {
            get
            {
                if (IsCached) return Bundle.Size;
                if (unityWebRequest != null) return (long) unityWebRequest.downloadedBytes;
                // Because www exposes only a 0 to 1 progress value, bytes are estimated: a
                // progress of 0.5 on a 2000-byte bundle gives 1000.
                if (www != null) return (long) (www.progress*Bundle.Size);
                return 0;
            }
        }

        public BundlesState(Bundle bundle)
        {
            this.Bundle = bundle;
        }

        public void Touch()
        {
            LastUseTime = Time.realtimeSinceStartup;
        }

        public void SetReady(AssetBundle assetBundle)
        {
            AssetBundle = assetBundle;
            LastError = Error.None;
            Touch();
        }

        public void Unload()
        {
            if (AssetBundle == null) return;
            // Passing false frees the bundle data but keeps any assets already loaded from it
            // alive.
            AssetBundle.Unload(false);
            AssetBundle = null;
            // Clearing Requested lets a later request load this bundle again.
            Requested = false;
        }
    }
}
