/*
 * Writes a JSON document to the remote store under a key with an HTTP PUT. Upload reads the upload
 * address and secret from RemoteConfigData and signs an auth token from the secret. It then sends
 * the UTF-8 body and logs either the response text or the error message.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace TelneDor.Services{
	public class RemoteConfigUploader{
		static string serverURL = "https://remote-config.example/configs/";

		public static void Upload(string key, string json)
		{
            // An empty key or body makes the call a silent no-op.
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(json)) return;

			Firebase.TokenGenerator tokenGenerator = new Firebase.TokenGenerator(RemoteConfigData.Data.UploaderSecret);
			string token = tokenGenerator.CreateToken(new Dictionary<string, object>() {
				{ "uid", "config-admin" }
			});
			// The callback is set process-wide, so it also applies to other HTTPS requests made
			// through ServicePointManager, not only this one.
			ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidationCallback;

			string url = RemoteConfigData.Data.UploaderServerURL + key + ".json?auth=" +token;
			// The logged address leaves out the auth query, so the token is not written to the
			// log.
			UnityEngine.Debug.Log(RemoteConfigData.Data.UploaderServerURL + key + ".json");
			HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

			request.Method = "PUT";
			request.ContentType = "application/json";
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
			request.ContentLength = bytes.Length;
			try {
				using (Stream requestStream = request.GetRequestStream())
				{
					requestStream.Write(bytes, 0, bytes.Length);
				}

				using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
				{
					StreamReader reader = new StreamReader(response.GetResponseStream());
					UnityEngine.Debug.Log("更新成功 :\n" + reader.ReadToEnd());
				}
			}catch(Exception e){
				UnityEngine.Debug.LogError("Upload " + key + " to firebase error!" + e.Message);
			}
		}

		private static bool RemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			return sslPolicyErrors == SslPolicyErrors.None;
		}
	}
}
