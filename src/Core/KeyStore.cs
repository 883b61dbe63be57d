/*
 * Shortens repeated keys in a binary stream. On the writing side, Add returns a key unchanged the
 * first time it is seen and "$" plus its list index after that. On the reading side, Get resolves
 * those references and records plain keys in the same order. Example: writing a, b, a emits a, b,
 * $0; reading them rebuilds the list [a, b] and maps $0 back to a.
 */
using System.Collections.Generic;

namespace TelneDor.Core
{
    public class KeyStore
    {
        private List<string> _keys = new List<string>();

        public string Add(string key)
        {
            var index = _keys.IndexOf(key);
            if (index != -1)
            {
                return "$" + index.ToString();
            }
            else
            {
                _keys.Add(key);
                return key;
            }
        }

        public string Get(string key)
        {
            var index = -1;
            if (key.StartsWith("$") && int.TryParse(key.Substring(1), out index) && index != -1)
            {
                return _keys[index];
            }
            else
            {
                index = _keys.IndexOf(key);
                if (index == -1)
                {
                    _keys.Add(key);
                }

                return key;
            }
        }
    }
}
