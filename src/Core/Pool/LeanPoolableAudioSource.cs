/*
 * Sends a pooled object back to LeanPool once its AudioSource stops playing; Start finds or adds
 * the source, and OnSpawn clears the flag so a reused object can despawn again.
 */
using UnityEngine;

namespace TelneDor.Core.Pool
{
	public class LeanPoolableAudioSource : MonoBehaviour, ILeanPoolable
	{
		[SerializeField] private AudioSource _audioSource;
		[SerializeField] private float       _despawnDelay = 1f;
		private                  bool        _despawned    = false;

		public void OnDespawn()
		{
		}

		public void OnSpawn()
		{
			_despawned = false;
		}

		private void Start()
		{
			if ( _audioSource == null ) { _audioSource = GetComponent<AudioSource>(); }

			if ( _audioSource == null ) { _audioSource = gameObject.AddComponent<AudioSource>(); }
		}

		private void Update()
		{
			if ( !_despawned )
			{
				if ( !_audioSource.isPlaying )
				{
					LeanPool.Despawn(gameObject, _despawnDelay);
					// Keeps Update from asking for the delayed despawn again on every later frame.
					_despawned = true;
				}
			}
		}
	}
}
