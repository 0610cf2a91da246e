// Stand-in for the Facebook Unity SDK (FB, FBResult): a test user set by a setting, Graph answers from its own data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }

    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate(FBResult result);

    public class FBResult
    {
        public FBResult(string text, string error = null) { Text = text; Error = error; }
        public string Text { get; private set; }
        public string Error { get; private set; }
    }

    public static class FB
    {
        // Settings: the signed-in test user (none -> nobody can log in).
        public static string TestUserId = Environment.GetEnvironmentVariable("FB_TEST_USER_ID");
        public static string TestUserName = Environment.GetEnvironmentVariable("FB_TEST_USER_NAME");

        static readonly Dictionary<string, KeyValuePair<string, int>> scores = new Dictionary<string, KeyValuePair<string, int>>();
        static string userName;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }
        public static string UserId { get; private set; }
        public static string AccessToken { get; private set; }
        public static DateTime AccessTokenExpiresAt { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            EngineLoop.Report("facebook: init");
            IsInitialized = true;
            SignIn();
            if (onInitComplete != null) onInitComplete();
        }

        public static void Login(string scope = "", FacebookDelegate callback = null)
        {
            EngineLoop.Report("facebook: login " + scope);
            string text = SignIn()
                ? Json(new Dictionary<string, object> { { "is_logged_in", true }, { "user_id", UserId }, { "access_token", AccessToken } })
                : Json(new Dictionary<string, object> { { "is_logged_in", false }, { "cancelled", true } });
            if (callback != null) callback(new FBResult(text));
        }

        public static void Logout()
        {
            EngineLoop.Report("facebook: logout");
            IsLoggedIn = false;
            UserId = AccessToken = null;
        }

        static bool SignIn()
        {
            if (string.IsNullOrEmpty(TestUserId)) return false;
            IsLoggedIn = true;
            UserId = TestUserId;
            userName = string.IsNullOrEmpty(TestUserName) ? "Test User" : TestUserName;
            AccessToken = "token-" + UserId;
            AccessTokenExpiresAt = DateTime.Now.AddDays(60);
            return true;
        }

        /// <summary>
        /// The callback runs before API returns, while the Facebook SDK answers later from a Graph
        /// request. Here the answer comes from the local score table, and paths other than me,
        /// me/friends and the scores paths give an error result.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
        {
            EngineLoop.Report("facebook: " + method + " " + query);
            FBResult result = Answer(query.TrimStart('/').Split('?')[0], method, formData);
            if (result.Error != null) EngineLoop.Report("facebook: error " + result.Error);
            if (callback != null) callback(result);
        }

        static FBResult Answer(string path, HttpMethod method, Dictionary<string, string> form)
        {
            if (!IsLoggedIn) return new FBResult("", "not logged in");
            var me = User(UserId, userName);
            if (path == "me" && method == HttpMethod.GET)
            {
                me["picture"] = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "is_silhouette", true } } } };
                return new FBResult(Json(me));
            }
            if (path == "me/scores" && method == HttpMethod.POST)
            {
                string s;
                int score;
                if (form == null || !form.TryGetValue("score", out s) || !int.TryParse(s, out score))
                    return new FBResult("", "(#100) score is missing");
                scores[UserId] = new KeyValuePair<string, int>(userName, score);
                return new FBResult(Json(new Dictionary<string, object> { { "success", true } }));
            }
            // Friends are every other user who has posted a score, whereas Graph lists the user's
            // friends. Any path ending in /scores other than me/scores lists every stored score,
            // highest first, whatever id comes before it.
            if (path == "me/friends" && method == HttpMethod.GET)
                return Data(scores.Where(p => p.Key != UserId).Select(p => (object)User(p.Key, p.Value.Key)));
            if ((path == "me/scores" || path.EndsWith("/scores")) && method == HttpMethod.GET)
                return Data(scores.Where(p => path != "me/scores" || p.Key == UserId).OrderByDescending(p => p.Value.Value)
                    .Select(p => (object)new Dictionary<string, object> { { "user", User(p.Key, p.Value.Key) }, { "score", p.Value.Value } }));
            return new FBResult("", "unsupported query: " + method + " " + path);
        }

        static Dictionary<string, object> User(string id, string name)
        {
            return new Dictionary<string, object> { { "id", id }, { "name", name } };
        }

        static FBResult Data(IEnumerable<object> items)
        {
            return new FBResult(Json(new Dictionary<string, object> { { "data", items.ToList() } }));
        }

        static string Json(object o) { return JsonSerializer.Serialize(o); }
    }
}
