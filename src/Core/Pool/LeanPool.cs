using System.Collections.Generic;
using UnityEngine;

namespace TelneDor.Core.Pool
{
    /// <summary>
    /// Despawns pooled clones: each ILeanPoolable on the clone gets OnDespawn, a LeanPoolable raises its OnDespawn
    /// event, and the clone is deactivated. A delay is counted down by a holder that lives across scene loads.
    /// </summary>
    public class LeanPool : MonoBehaviour
    {
        private class DelayedDespawn
        {
            public GameObject clone;
            public float life;
        }

        private static LeanPool _instance;
        private List<DelayedDespawn> _delayedDespawns = new List<DelayedDespawn>();

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        private void Update()
        {
            // Backward loop so RemoveAt leaves unvisited indices intact.
            for (var i = _delayedDespawns.Count - 1; i >= 0; --i)
            {
                var delayed = _delayedDespawns[i];
                delayed.life -= Time.deltaTime;
                if (delayed.life <= 0)
                {
                    _delayedDespawns.RemoveAt(i);
                    Despawn(delayed.clone, 0);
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

        public static void Despawn(GameObject clone, float delay)
        {
            if (clone == null)
            {
                return;
            }

            if (delay > 0)
            {
                if (_instance == null)
                {
                    _instance = new GameObject("LeanPool").AddComponent<LeanPool>();
                }
                _instance._delayedDespawns.Add(new DelayedDespawn { clone = clone, life = delay });
                return;
            }

            foreach (var poolable in clone.GetComponents<ILeanPoolable>())
            {
                poolable.OnDespawn();
            }

            var leanPoolable = clone.GetComponent<LeanPoolable>();
            if (leanPoolable != null && leanPoolable.OnDespawn != null)
            {
                leanPoolable.OnDespawn.Invoke();
            }

            clone.SetActive(false);
        }
    }
}
