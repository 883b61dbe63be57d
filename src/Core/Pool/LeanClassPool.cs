/*
 * Keeps one static list of free instances for each class type T. Despawn adds non-null instances
 * to the list. Each Spawn overload removes one instance and returns it, or returns null when the
 * list has no match. Optional callbacks run on an instance as it leaves or enters the list.
 */
using System;
using System.Collections.Generic;

namespace TelneDor.Core.Pool
{
	public static class LeanClassPool<T> where T : class
{
	/// <summary>
	/// Every caller that uses the same T shares this list, and Despawn does not check for
	/// duplicates, so an instance despawned twice is stored twice.
	/// </summary>
	static List<T> cache = new List<T>();

	public static T Spawn()
	{
		var count = cache.Count;

		if (count > 0)
		{
			// Taking the last element means RemoveAt does not shift the list, so the most recently
			// despawned instance comes back first.
			var index = count - 1;
			var element = cache[index];

			cache.RemoveAt(index);

			return element;
		}

		return default(T);
	}

	public static T Spawn(Action<T> onSpawn)
	{
		var count = cache.Count;

		if (count > 0)
		{
			var index = count - 1;
			var element = cache[index];

			cache.RemoveAt(index);

			onSpawn(element);

			return element;
		}

		return default(T);
	}

	public static T Spawn(Predicate<T> match)
	{
		// FindIndex scans from the front, so this returns the oldest matching instance rather than
		// the newest.
		var index = cache.FindIndex(match);

		if (index >= 0)
		{
			var element = cache[index];

			cache.RemoveAt(index);

			return element;
		}

		return default(T);
	}

	public static T Spawn(Predicate<T> match, Action<T> onSpawn)
	{
		var index = cache.FindIndex(match);

		if (index >= 0)
		{
			var element = cache[index];

			cache.RemoveAt(index);

			onSpawn(element);

			return element;
		}

		return default(T);
	}

	public static void Despawn(T instance)
	{
		if (instance != null)
		{
			cache.Add(instance);
		}
	}

	public static void Despawn(T instance, Action<T> onDespawn)
	{
		if (instance != null)
		{
			onDespawn(instance);

			cache.Add(instance);
		}
	}
}
}
