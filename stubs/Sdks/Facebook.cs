// Stand-in for the Facebook Unity SDK's namespace Facebook.Unity (social login, Graph API, app requests,
// sharing). A plain stand-in written from its caller (FacebookUtilities), not recalled from the SDK's source.
// Callbacks come at once. The account is read from the JSON file the player's --facebook option names
// (FB.AccountFile), a plain format:
//   { "id": "100", "name": "Me", "picture": "http://pics/me.png",
//     "friends":           [ { "id": "101", "name": "Ann", "picture": "http://pics/ann.png" } ],
//     "invitable_friends": [ { "id": "inv1", "name": "Cid", "picture": "http://pics/cid.png" } ],
//     "apprequests":       [ { "id": "req1", "from": "101" } ] }
// (apprequests: the pending gift requests, "from" a friend's id). Without a file, login fails. Graph
// paths me, me/friends, me/invitable_friends and me/apprequests are answered in the Graph's shape
// ({"data": [...]}, pictures as {"data": {"url": ...}}); DELETE of a request id removes it from the
// account file, as the server keeps it.
// App requests and shares always succeed and are printed. The login is kept on the device (a file in
// Application.persistentDataPath), so a later start is still logged in until LogOut.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    internal class Result : ILoginResult, IGraphResult, IAppRequestResult, IShareResult
    {
        public string Error { get; set; }
        public bool Cancelled { get { return false; } }
        public string RawResult { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        // The --facebook file; null: no account on this device.
        public static string AccountFile;
        private static JObject account;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        private static string TokenFile
        {
            get { return Path.Combine(Application.persistentDataPath, "FacebookToken.txt"); }
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            account = AccountFile != null && File.Exists(AccountFile) ? JObject.Parse(File.ReadAllText(AccountFile)) : null;
            AccessToken.CurrentAccessToken = account != null && File.Exists(TokenFile) && File.ReadAllText(TokenFile) == (string)account["id"]
                ? new AccessToken { UserId = (string)account["id"] } : null;
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (account == null)
            {
                callback?.Invoke(new Result { Error = "no account" });
                return;
            }
            AccessToken.CurrentAccessToken = new AccessToken { UserId = (string)account["id"] };
            File.WriteAllText(TokenFile, AccessToken.CurrentAccessToken.UserId);
            Debug.Log("FB: logged in as " + account["name"]);
            callback?.Invoke(new Result { RawResult = new JObject { ["user_id"] = account["id"] }.ToString() });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            File.Delete(TokenFile);
            Debug.Log("FB: logged out");
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            JToken answer = IsLoggedIn ? Answer(query.Split('?')[0], method) : null;
            callback?.Invoke(answer == null ? new Result { Error = "cannot " + method + " " + query } : new Result { RawResult = answer.ToString() });
        }

        private static JToken Answer(string path, HttpMethod method)
        {
            if (method == HttpMethod.DELETE)
            {
                JToken request = List("apprequests").FirstOrDefault(r => (string)r["id"] == path);
                if (request == null)
                {
                    return null;
                }
                request.Remove();
                File.WriteAllText(AccountFile, account.ToString());
                return new JObject { ["success"] = true };
            }
            switch (path)
            {
                case "me":
                    return User(account);
                case "me/friends":
                case "me/invitable_friends":
                    return new JObject { ["data"] = new JArray(List(path.Substring(3)).Select(User)) };
                case "me/apprequests":
                    return new JObject
                    {
                        ["data"] = new JArray(List("apprequests").Select(r => new JObject
                        {
                            ["id"] = r["id"],
                            ["from"] = User(List("friends").FirstOrDefault(f => (string)f["id"] == (string)r["from"]) ?? new JObject { ["id"] = r["from"] })
                        }))
                    };
                default:
                    return null;
            }
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            string ids = string.Join(",", to ?? new string[0]);
            Debug.Log("FB: app request \"" + message + "\" (" + data + ") to " + ids);
            callback?.Invoke(new Result { RawResult = new JObject { ["request"] = Guid.NewGuid().ToString("N"), ["to"] = ids }.ToString() });
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Debug.Log("FB: shared " + contentURL + " \"" + contentTitle + "\"");
            callback?.Invoke(new Result { RawResult = new JObject { ["postId"] = Guid.NewGuid().ToString("N") }.ToString() });
        }

        private static IEnumerable<JToken> List(string name)
        {
            return (account[name] as JArray ?? new JArray()).ToList();
        }

        // A person as the Graph answers it: id, name and the picture's url under picture.data.
        private static JObject User(JToken person)
        {
            return new JObject
            {
                ["id"] = person["id"],
                ["name"] = person["name"],
                ["picture"] = new JObject { ["data"] = new JObject { ["url"] = person["picture"] } }
            };
        }
    }
}
