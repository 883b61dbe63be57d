/*
 * Extends IProvider with placement-based Show, a readiness check and Cache.
 */
namespace TelneDor.Services.AdsModule
{
    public interface IInterstitial : IProvider
    {
        void Show(string placement);

        bool IsReady();

        void Cache();
    }
}
