/*
 * Gives each ads provider a string Id and an Initialize method.
 */
namespace TelneDor.Services.AdsModule
{
    public interface IProvider
    {
        string Id { get; }

        void Initialize();
    }
}
