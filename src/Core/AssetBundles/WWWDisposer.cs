using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace TelneDor.Core.AssetBundles
{
    /// <summary>
    /// A monobehavior whose job is to call the Dispose on Unity's WWW objects.
    /// </summary>
    public class WWWDisposer : MonoBehaviour
    {
        /// <summary>
        /// Ties a WWW to the state that owns it; the WWW is disposed once done, or as soon as that
        /// state no longer refers to it.
        /// </summary>
        private class WWWPair
        {
            public WWW www;
            public BundlesState bundleState;
            public bool IsStateVaild
            {
                get { return this.bundleState.www != null && this.bundleState.www == this.www; }
            }
        }
        private static WWWDisposer _instance;
        private List<WWWPair> _wwwsToDispose = new List<WWWPair>();

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        private void Update()
        {
            // Walks backward so RemoveAt does not shift entries still to be checked.
            for (var i = _wwwsToDispose.Count - 1; i >= 0; --i)
            {
                if (_wwwsToDispose[i].www.isDone || !_wwwsToDispose[i].IsStateVaild)
                {
                    _wwwsToDispose[i].www.Dispose();
                    _wwwsToDispose.RemoveAt(i);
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
        /// Created on first use; Unity's null check also recreates it after the object has been
        /// destroyed.
        /// </summary>
        private static WWWDisposer GetDisposer()
        {
            if (_instance == null)
            {
                var gameObject = new GameObject("WWWDisposer");
                _instance = gameObject.AddComponent<WWWDisposer>();
            }
            return _instance;
        }

        public static void AddwwwToDisposer(WWW toDispose, BundlesState bundleState)
        {
            var pair = new WWWPair();
            pair.www = toDispose;
            pair.bundleState = bundleState;
            GetDisposer()._wwwsToDispose.Add(pair);
        }
    }
}
