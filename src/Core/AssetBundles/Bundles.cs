/*
 * Tracks downloading and loading of manifest bundles with one BundlesState per bundle name, which
 * every method reaches through States. Cache starts downloads, States records finished requests'
 * errors, and Request loads cached bundles, so callers poll Request until it returns true.
 * GetDownloadState sums a group's sizes under one status.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace TelneDor.Core.AssetBundles
{
    /// <summary>
    /// Downloads, caches and loads the bundles of a manifest from a base URL (the bundle's name is added to it),
    /// keeping one BundlesState per bundle. Finished downloads are taken into the states when a group is asked.
    /// </summary>
    public class Bundles
    {
        readonly Manifest _manifest;
        readonly string _baseUrl;
        /// <summary>
        /// Keyed by bundle name, so two Bundle objects with the same name share one state.
        /// </summary>
        readonly Dictionary<string, BundlesState> _states = new Dictionary<string, BundlesState>();

        public Bundles(Manifest manifest, string baseUrl)
        {
            _manifest = manifest;
            _baseUrl = baseUrl;
        }

        public bool HasBundle(Bundle bundle)
        {
            return _manifest.Get(bundle.Name) != null;
        }

        public bool IsReady(IEnumerable<Bundle> bundles)
        {
            return States(bundles).All(state => state.IsReady);
        }

        public bool IsCached(IEnumerable<Bundle> bundles)
        {
            return States(bundles).All(state => state.IsCached);
        }

        public BundlesDownloadState GetDownloadState(IEnumerable<Bundle> bundles)
        {
            var states = States(bundles);
            // An empty group gives ErrorNoBundles with both sizes 0, not Downloading.
            if (states.Count == 0)
            {
                return new BundlesDownloadState(BundlesDownloadState.Status.ErrorNoBundles, 0, 0);
            }

            var status = BundlesDownloadState.Status.Downloading;
            // The order sets precedence: a network error wins over other errors, any error over
            // Cached, and Downloading stays while some bundle is uncached. Example: one
            // NoInternetConnection and one DownloadFailed give ErrorNoInternetConnection.
            if (states.Any(state => state.LastError == BundlesState.Error.NoInternetConnection))
                status = BundlesDownloadState.Status.ErrorNoInternetConnection;
            else if (states.Any(state => state.LastError != BundlesState.Error.None))
                status = BundlesDownloadState.Status.ErrorDownloadFailed;
            else if (states.All(state => state.IsCached))
                status = BundlesDownloadState.Status.Cached;
            return new BundlesDownloadState(status, states.Sum(state => state.AvailabeSize), states.Sum(state => state.Bundle.Size));
        }

        public void Cache(IEnumerable<Bundle> bundles)
        {
            foreach (var state in States(bundles))
            {
                var downloading = state.unityWebRequest != null && !state.unityWebRequest.isDone;
                if (state.IsCached || downloading || (state.LastError != BundlesState.Error.None && state.Waiting))
                    continue;

                // Clears the old error first, because States records a request's error only while
                // LastError is None; otherwise this request's failure would go unrecorded.
                state.LastError = BundlesState.Error.None;
                state.unityWebRequest = UnityWebRequest.GetAssetBundle(_baseUrl + state.Bundle.Name, state.Bundle.Hash128, state.Bundle.CRC);
                state.unityWebRequest.SendWebRequest();
                UnityWebRequestDisposer.AddRequestToDisposer(state.unityWebRequest, state);
            }
        }

        public bool Request(IEnumerable<Bundle> bundles)
        {
            Cache(bundles);
            foreach (var state in States(bundles))
            {
                // Only cached states are loaded; the others wait for Cache's download on a later
                // call.
                if (state.IsReady || !state.IsCached)
                    continue;

                if (!state.Requested)
                {
                    state.www = WWW.LoadFromCacheOrDownload(_baseUrl + state.Bundle.Name, state.Bundle.Hash128, state.Bundle.CRC);
                    WWWDisposer.AddwwwToDisposer(state.www, state);
                    state.Requested = true;
                }

                // A load still running is left for the next call.
                if (state.www.isDone)
                {
                    var assetBundle = state.www.assetBundle;
                    if (assetBundle != null)
                    {
                        state.SetReady(assetBundle);
                    }
                    else
                    {
                        state.LastError = BundlesState.Error.InvalidBundle;
                        // Resetting Requested lets the next call start a fresh load.
                        state.Requested = false;
                    }
                }
            }
            return IsReady(bundles);
        }

        public void UncahceBundles(IEnumerable<Bundle> bundles)
        {
            foreach (var state in States(bundles))
            {
                state.Unload();
                // Unloads first, then removes the cached copy of this name and hash.
                Caching.ClearCachedVersion(state.Bundle.Name, state.Bundle.Hash128);
            }
        }

        List<BundlesState> States(IEnumerable<Bundle> bundles)
        {
            // ToList runs the lambda for every bundle at once, so states are created and errors
            // recorded even if the caller stops early, and the list can be enumerated again.
            return bundles.Select(bundle =>
            {
                BundlesState state;
                if (!_states.TryGetValue(bundle.Name, out state))
                {
                    state = new BundlesState(bundle);
                    _states[bundle.Name] = state;
                }

                // A failed download is taken once; Cache starts the next try after the state stops waiting.
                var request = state.unityWebRequest;
                if (request != null && request.isDone && !string.IsNullOrEmpty(request.error) && state.LastError == BundlesState.Error.None)
                {
                    // A network error becomes NoInternetConnection, any other DownloadFailed.
                    state.LastError = request.isNetworkError ? BundlesState.Error.NoInternetConnection : BundlesState.Error.DownloadFailed;
                }
                return state;
            }).ToList();
        }
    }
}
