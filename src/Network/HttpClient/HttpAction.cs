/*
 * Enumerates five HTTP methods: DELETE, GET, PATCH, POST and PUT.
 */
namespace TelneDor.Network.HttpClient
{
    public enum HttpAction
    {
        Delete,
        Get,
        Patch,
        Post,
        Put,

    }
}
