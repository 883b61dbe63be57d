/*
 * Holds serializable metadata for one asset bundle, its asset and dependency name lists, and flags
 * for how it loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TelneDor.Core.AssetBundles
{
	[Serializable]
	public class Bundle
	{
		public string  Name;
		public string  Hash;
		public int     Version;
		public uint    CRC;
		public long    Size;
		public bool    Included;
		public bool    Preload;
		public bool    Cache;
		public bool    IsScene;
		public List<string> Assets;
		public List<string> Dependencies;
		public List<string> DirectDependencies;

		public Hash128 Hash128
		{
			// A null or empty Hash yields the default Hash128 instead of being parsed.
			get { return !string.IsNullOrEmpty(Hash) ? Hash128.Parse(Hash) : default(Hash128); }
		}

	}
}
