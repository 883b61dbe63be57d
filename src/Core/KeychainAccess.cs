/*
 * Reads and writes one string under a fixed PlayerPrefs key. Reading returns an empty string when
 * nothing is stored, and writing flushes PlayerPrefs to disk at once.
 */
using UnityEngine;

namespace TelneDor.Core
{

    /// <summary>
    /// Simple interface for accessing the Keychain string
    /// </summary>
    public static class KeychainAccess
    {
        public static string GetKeychainString()
        {
            return PlayerPrefs.GetString("unityplugin.keychain", string.Empty);
        }

        public static void SetKeychainString(string value)
        {
            PlayerPrefs.SetString("unityplugin.keychain", value);
            PlayerPrefs.Save();
        }
    }
}
