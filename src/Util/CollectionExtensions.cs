using System.Collections.Generic;
using System.Linq;

namespace TelneDor.Util
{
    public static class CollectionExtensions
    {
        /// <summary>The sequence without its nulls.</summary>
        public static IEnumerable<T> Compact<T>(this IEnumerable<T> source) where T : class
        {
            return source.Where(item => item != null);
        }

        public static object Fetch(this Dictionary<string, object> dictionary, string key)
        {
            return dictionary.Fetch(key, null);
        }

        /// <summary>The value under key, or fallback when there is none.</summary>
        public static object Fetch(this Dictionary<string, object> dictionary, string key, object fallback)
        {
            object value;
            return dictionary.TryGetValue(key, out value) ? value : fallback;
        }

        /// <summary>The value under key as a string, or null when there is none.</summary>
        public static string FetchString(this Dictionary<string, object> dictionary, string key)
        {
            var value = dictionary.Fetch(key);
            return value == null ? null : value.ToString();
        }
    }
}
