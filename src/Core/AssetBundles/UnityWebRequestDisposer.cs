using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace TelneDor.Core.AssetBundles
{
    /// <summary>
    /// A monobehavior whose job is to call the Dispose on Unity's UnityWebRequest objects.
    /// </summary>
    public class UnityWebRequestDisposer : MonoBehaviour
    {
        /// <summary>
        /// A null state makes IsStateVaild false, so such a request is disposed at once.
        /// </summary>
        public class UnityWebRequestPair
        {
            public UnityWebRequest request;
            public BundlesState bundlesState;
            public bool IsStateVaild
            {
                get { return bundlesState != null && bundlesState.unityWebRequest == this.request; }
            }

            public UnityWebRequestPair(UnityWebRequest webRequest, BundlesState bundlesState)
            {
                this.request = webRequest;
                this.bundlesState = bundlesState;
            }
        }
        private static UnityWebRequestDisposer _instance;
        private List<UnityWebRequestPair> _requestToDispose = new List<UnityWebRequestPair>();

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        private void Update()
        {
            // Backward loop so RemoveAt leaves unvisited indices intact. A request is disposed once
            // done, or as soon as its state holds another one; the rest are checked next frame.
            for (var i = _requestToDispose.Count - 1; i >= 0; --i)
            {
                if (_requestToDispose[i].request.isDone || !_requestToDispose[i].IsStateVaild)
                {
                    _requestToDispose[i].request.Dispose();
                    _requestToDispose.RemoveAt(i);
                }
            }
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        /// <summary>
        /// Lazily creates a holder that survives scene loads; OnDestroy clears the instance so the
        /// next call creates a fresh one.
        /// </summary>
        private static UnityWebRequestDisposer GetDisposer()
        {
            if (_instance == null)
            {
                var gameObject = new GameObject("UnityWebRequestDisposer");
                _instance = gameObject.AddComponent<UnityWebRequestDisposer>();
            }
            return _instance;
        }

        public static void AddRequestToDisposer(UnityWebRequest request, BundlesState bundlesState)
        {
            var pair = new UnityWebRequestPair(request,bundlesState);
            GetDisposer()._requestToDispose.Add(pair);
        }
    }
}
