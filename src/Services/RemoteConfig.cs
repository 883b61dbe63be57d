using System;
using System.IO;
using System.Net;
using System.Text.Json.Nodes;
using TelneDor.Core;
using UnityEngine;

namespace TelneDor.Services
{
    /// <summary>
    /// The remote config: one JSON object at RemoteConfigData's ServerURL, a section per key, as
    /// RemoteConfigUploader writes them. Fetched once, on first use; the text is kept on disk encrypted
    /// and that copy is used when the server cannot be reached.
    /// </summary>
    public static class RemoteConfig
    {
        static JsonObject _config;

        /// <summary>The section under key, or null when there is none.</summary>
        public static T Get<T>(string key) where T : class
        {
            var section = GetSection(key);
            return section == null ? null : JsonUtility.FromJson<T>(section);
        }

        internal static string GetSection(string key)
        {
            if (_config == null)
            {
                var text = Fetch();
                _config = (string.IsNullOrEmpty(text) ? null : JsonNode.Parse(text) as JsonObject) ?? new JsonObject();
            }

            JsonNode section;
            return _config.TryGetPropertyValue(key, out section) && section != null ? section.ToJsonString() : null;
        }

        static string Fetch()
        {
            var data = RemoteConfigData.Data;
            var file = new SaveFile(data.ConfigFileName, Application.persistentDataPath);
            try
            {
                HttpWebRequest request = WebRequest.Create(data.ServerURL) as HttpWebRequest;
                request.Method = "GET";
                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    StreamReader reader = new StreamReader(response.GetResponseStream());
                    var text = reader.ReadToEnd();
                    file.Write(data.ConfigSecret, text);
                    return text;
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("Fetch remote config error! " + e.Message);
                try
                {
                    var kept = file.Exists ? file.Read(data.ConfigSecret) : string.Empty;
                    // Parsed here as well, so a damaged copy that still decrypts is refused too.
                    if (kept.Length > 0) JsonNode.Parse(kept);
                    return kept;
                }
                catch (Exception readError)
                {
                    // A kept copy that can't be read counts as no copy.
                    Debug.LogWarning("Kept remote config unreadable! " + readError.Message);
                    return string.Empty;
                }
            }
        }
    }
}
