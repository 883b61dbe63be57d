/*
 * Presents a group of bundles as a single downloader by passing the whole collection to the shared
 * Bundles control for every query and action. The enumerable is stored as given, so a lazy
 * sequence is enumerated again on each call.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelneDor.Core.AssetBundles
{
    public class CompositeBundleDownloader : IBundleDownloader
    {
        readonly Bundles _control;
        readonly IEnumerable<Bundle> _bundles;
        public Bundle FirstBundle
        {
            get { return _bundles.FirstOrDefault(); }
        }
        public bool IsValid
        {
            // An empty collection counts as valid, because All returns true when there are no
            // elements.
            get { return _bundles.All(b => b != null && _control.HasBundle(b)); }
        }

        public bool IsReady
        {
            get { return _control.IsReady(_bundles); }
        }
        public bool IsCached
        {
            get { return _control.IsCached(_bundles); }
        }
        public BundlesDownloadState downloadState
        {
            get { return _control.GetDownloadState(_bundles); }
        }

        public void Cache()
        {
            _control.Cache(_bundles);
        }
        public bool Request()
        {
            return _control.Request(_bundles);
        }
        public void UserCache()
        {
            Cache();
        }

        public CompositeBundleDownloader(Bundles control, IEnumerable<Bundle> bundles)
        {
            _control = control;
            _bundles = bundles;
        }

        public void Uncache()
           {
            _control.UncahceBundles(_bundles);
        }
    }
}
