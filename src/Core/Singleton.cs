/*
 * Gives a MonoBehaviour type one shared instance, found on first access with FindObjectOfType and
 * cached until it is destroyed or replaced through the setter.
 */
using UnityEngine;

namespace TelneDor.Core
{
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T _instance = null;
	public static T Instance
	{
		get
		{
			if (_instance != null)
				return _instance;

			_instance = GameObject.FindObjectOfType<T>();
			if (_instance)
				return _instance;

			return null;
		}
		set
		{
			_instance = value;
		}
	}

	public static bool IsVaild { get { return _instance != null; } }

	protected virtual void OnDestroy()
	{
		// Destroying a different copy leaves the cached instance in place.
		if (_instance == this)
			Clear();
	}
	void Clear()
	{
		_instance = null;
	}

	public void Reset()
	{
		if (_instance != null)
			DestroyImmediate(_instance.gameObject);
	}

	public static T Get()
	{
		return Instance;
	}
}
}
