/*
 * Declares a bundle downloader: ready and cached flags, a download state, two cache methods and a
 * boolean Request.
 */
namespace TelneDor.Core.AssetBundles
{
    public interface IBundleDownloader
    {
        bool IsReady { get; }

        bool IsCached { get; }

        BundlesDownloadState downloadState { get; }

        void UserCache();

        void Cache();

        bool Request();
    }
}
