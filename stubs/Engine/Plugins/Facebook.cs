// Stand-in for the Facebook SDK (Facebook.Unity). Init completes at once; a login succeeds with the
// stand-in account that the setting FACEBOOK_ACCOUNT gives as "ID:NAME[:PICTURE_URL]", and is
// cancelled when it is not set; API("/me") answers that account's id and name; LogOut ends the login.
// WWW hands it the Graph's picture requests (graph.facebook.com/ID/picture), which it answers with
// the account's picture address.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    class TResult : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        static string[] Account
        {
            get
            {
                string a = Environment.GetEnvironmentVariable("FACEBOOK_ACCOUNT");
                return string.IsNullOrEmpty(a) || !a.Contains(':') ? null : a.Split(':', 3);
            }
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string[] account = Account;
            IsLoggedIn = account != null;
            callback(account == null
                ? new TResult { Cancelled = true, RawResult = "{\"cancelled\":true}" }
                : new TResult { RawResult = SimpleJson.SimpleJson.SerializeObject(new Dictionary<string, object> { { "user_id", account[0] }, { "access_token", Guid.NewGuid().ToString("N") } }) });
        }

        public static void LogOut() { IsLoggedIn = false; }

        /// <summary>The Graph's answer to ID/picture: {"data":{"url":PICTURE_URL}} for the account's id when it has a picture, else null (an unknown user).</summary>
        internal static string Picture(Uri uri)
        {
            string[] account = Account;
            if (account == null || account.Length < 3 || uri.AbsolutePath != "/" + account[0] + "/picture") return null;
            return SimpleJson.SimpleJson.SerializeObject(new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", account[2] } } } });
        }

        internal static void Reset() { IsInitialized = IsLoggedIn = false; }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            string[] account = Account;
            if (!IsLoggedIn || account == null || query != "/me")
            {
                callback(new TResult { Error = IsLoggedIn ? "unknown query " + query : "not logged in" });
                return;
            }
            callback(new TResult { RawResult = SimpleJson.SimpleJson.SerializeObject(new Dictionary<string, object> { { "id", account[0] }, { "name", account[1] } }) });
        }
    }
}
