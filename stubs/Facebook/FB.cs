// Stand-in of the Facebook SDK (Facebook.Unity). Facebook's sign-in and graph are not rebuilt: FB answers from the
// small SocialGraph that a test or a program fills, in the Graph API's JSON shapes, on the next frame, as the SDK does.
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    class Result : IGraphResult, ILoginResult, IAppRequestResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public Texture2D Texture { get; set; }

        public Result(Dictionary<string, object> answer)
        {
            ResultDictionary = answer;
            RawResult = Json.Serialize(answer);
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; internal set; }
    }

    /// <summary>The SDK's object in the scene: it hands the answers back on the next frame.</summary>
    class FacebookCallbacks : MonoBehaviour
    {
        static readonly List<Action> pending = new List<Action>();
        static FacebookCallbacks _instance;

        internal static void Later(Action callback)
        {
            if (_instance == null) _instance = new GameObject("FacebookCallbacks").AddComponent<FacebookCallbacks>();
            pending.Add(callback);
        }

        void Update()
        {
            var due = pending.ToArray();
            pending.Clear();
            foreach (var callback in due) callback();
        }
    }

    public static class FB
    {
        /// <summary>The stand-in's own: the graph it answers from.</summary>
        public static SocialGraph Graph = new SocialGraph();

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            FacebookCallbacks.Later(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null) onInitComplete();
            });
        }

        /// <summary>
        /// Does nothing here; the SDK's ActivateApp logs an app activation to Facebook.
        /// </summary>
        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            FacebookCallbacks.Later(() =>
            {
                var result = Graph.LogIn(permissions);
                if (callback != null) callback(result);
            });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// formData is ignored here, unlike the SDK, which sends it with the request.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            FacebookCallbacks.Later(() =>
            {
                var result = Graph.Query(query, method);
                if (callback != null) callback(result);
            });
        }

        /// <summary>
        /// filters, maxRecipients and title are ignored here, unlike the SDK's request dialog.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            FacebookCallbacks.Later(() =>
            {
                var result = Graph.AppRequest(message, to, excludeIds, data);
                if (callback != null) callback(result);
            });
        }
    }
}
