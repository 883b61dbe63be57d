// Stand-in of the Facebook SDK's JSON (Facebook.MiniJSON): the same reader and writer as Unity IAP's stand-in.
namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return UnityEngine.Purchasing.MiniJSON.Json.Serialize(obj);
        }

        public static object Deserialize(string json)
        {
            return UnityEngine.Purchasing.MiniJSON.Json.Deserialize(json);
        }
    }
}
