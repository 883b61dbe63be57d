/*
 * Carries a download status together with byte counts so callers can report progress. Negative
 * status values mark failures, while zero and positive values mark cached or in-progress
 * downloads.
 */
namespace TelneDor.Core.AssetBundles
{
    public struct BundlesDownloadState
    {
        public enum Status
        {
            Cached = 0,
            // Get bundles from cache.
            Downloading = 1,
            // Downloading bundles.

            ErrorNoInternetConnection = -1,
            // There is no internet connection.
            ErrorDownloadFailed = -2,
            // Download failed.
            ErrorNoBundles = -3
        }

        public Status CurrentStatus;
        public long AvailabSize;
        public long TotalSize;
        public float Progress
        {
            // Casting before dividing keeps the fraction, so 250 of 1000 bytes gives 0.25 rather
            // than integer 0.
            get { return (float) AvailabSize/TotalSize; }
        }

        public BundlesDownloadState(Status status, long readySize, long totalSize)
        {
            CurrentStatus = status;
            AvailabSize = readySize;
            TotalSize = totalSize;
        }
    }
}
