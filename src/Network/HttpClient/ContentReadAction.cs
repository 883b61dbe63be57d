/*
 * Lists three content read modes; IHttpContent exposes one through its ContentReadAction property.
 */
namespace TelneDor.Network.HttpClient
{
    public enum ContentReadAction
    {
        Multi,
        ByteArray,
        Stream,
    }
}
