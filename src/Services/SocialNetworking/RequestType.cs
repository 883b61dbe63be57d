/*
 * Lists social requests that ask for or send diamonds, energy or coins.
 */
namespace TelneDor.Services.SocialNetworking
{

    public enum RequestType
    {
        AskForDiamonds,
        AskForEnergy,
        AskForCoins,
        SentDiamonds,
        SentEnergy,
        SentCoins,
    }
}
