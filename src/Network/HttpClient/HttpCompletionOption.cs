/*
 * Chooses between taking all response content or streaming it.
 */
namespace TelneDor.Network.HttpClient
{
    public enum HttpCompletionOption
    {
        AllResponseContent,
        StreamResponseContent,
    }
}
