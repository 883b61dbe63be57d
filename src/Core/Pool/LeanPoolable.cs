using UnityEngine;
using UnityEngine.Events;

namespace TelneDor.Core.Pool
{
	/// <summary>This component allows you to set up UnityEvent callbacks for when this object is spawned or despawned.</summary>
	[HelpURL("http://docs.example/Documentation/LeanPool#LeanPoolable")]
	public class LeanPoolable : MonoBehaviour
	{
		/// <summary>This event will be called immediately after this object is spawned. If you need to reference the LeanPoolable component when using this event, then you can access it via the 'this' keyword, e.g. "GetComponent&lt;LeanPoolable&gt;()".</summary>
		public UnityEvent OnSpawn;

		/// <summary>This event will be called immediately before this object is despawned. If you need to reference the LeanPoolable component when using this event, then you can access it via the 'this' keyword, e.g. "GetComponent&lt;LeanPoolable&gt;()".</summary>
		public UnityEvent OnDespawn;
	}
}
