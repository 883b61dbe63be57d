using System;
using System.Collections.Generic;
using System.Linq;

namespace TelneDor.Core.AssetBundles
{
    /// <summary>
    /// Describes the list of assets for Asset Bundle.
    /// </summary>
    [Serializable]
    public class Manifest
    {
        /// <summary>
        /// Returns true if the manifest is loaded, false otherwise.
        /// </summary>
        public bool IsLoaded { get { return Bundles.Count > 0; } }

        /// <summary>
        /// Rebuilds the name index from Bundles; bundles placed in the list directly are seen by
        /// Get only after this runs. With duplicate names the later bundle wins.
        /// </summary>
        public void Setup()
        {
            _bundlesByName = new Dictionary<string, Bundle>();
            foreach (var b in Bundles)
            {
                _bundlesByName[b.Name] = b;
            }
        }

        /// <summary>
        /// The list of asset bundles available.
        /// </summary>
        public List<Bundle> Bundles = new List<Bundle>();
        public Dictionary<string, Bundle> _bundlesByName = new Dictionary<string, Bundle>();

        /// <summary>
        /// Keeps list and index in step; a repeated name adds a second list entry but replaces the
        /// index entry.
        /// </summary>
        public void Add(Bundle bundle)
        {
            Bundles.Add(bundle);
            _bundlesByName[bundle.Name] = bundle;
        }

        /// <summary>
        /// Returns the bundle by its name.
        /// </summary>
        /// <returns>The bundle.</returns>
        /// <param name="name">Name.</param>
        public Bundle Get(string name)
        {
            // Exact, case-sensitive lookup through the index; returns null when the name is
            // absent.
            return (_bundlesByName.ContainsKey(name) ? _bundlesByName[name] : null);
        }

        /// <summary>
        /// Returns the bundle by its name.
        /// </summary>
        /// <returns>The bundle.</returns>
        /// <param name="name">Name.</param>
        public Bundle GetFromList(string name)
        {
            // Linear scan that ignores case; the first match in list order is returned.
            return Bundles.Find(b => b.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Finds the Bundle with the Asset.
        /// </summary>
        /// <returns>The bundle asset.</returns>
        /// <param name="assetName">Asset name.</param>
        public Bundle FindBundleAsset(string assetName)
        {
            // Only non-scene bundles are searched; the first bundle listing the asset wins.
            return Bundles.Where(b => !b.IsScene).FirstOrDefault(b => b.Assets.Contains(assetName, TelneDor.Utilities.StringOrdinalIgnoreCaseComparer.Default));
        }

        public Bundle FindBundleScene(string sceneName)
        {
            return Bundles.Where(b => b.IsScene).FirstOrDefault(b => b.Assets.Contains(sceneName, TelneDor.Utilities.StringOrdinalIgnoreCaseComparer.Default));
        }

        /// <summary>
        /// Returns whether or not the provided Bundle Name exists within the Manifest as a bundle (will not fetch scenes)
        /// </summary>
        /// <returns><c>true</c>, if exists was found, <c>false</c> otherwise.</returns>
        /// <param name="bundleName">Bundle name.</param>
        public bool BundleExists(string bundleName)
        {
            return Bundles.Exists(b =>
            {
                return b.Name.Equals(bundleName, StringComparison.OrdinalIgnoreCase);
            });
        }
    }
}
