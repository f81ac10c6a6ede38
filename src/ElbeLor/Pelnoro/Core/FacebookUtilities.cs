/*
 * The social login, on the persistent "FacebookUtilities" object under MyGame. It signs in through FB
 * and loads the profile, friends, invitable friends and pending gift requests through the Graph paths
 * in Constants; it keeps the save in the cloud (the UserDataStruct as JSON under the account id) and
 * the levels of the friends' ranking on the game server, and sends gifts, invitations and shares.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core.UI;
using Facebook.Unity;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace ElbeLor.Pelnoro.Core
{
    public class FacebookUtilities : MonoBehaviour
    {
        // Friend id -> "name", "picture" (a url); sortedFriendsData adds "level" ("" when the server has none).
        public Dictionary<string, Dictionary<string, string>> friendsData = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Same shape as friendsData, filled from the invitable-friends path; these entries never
        /// get a level.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> invitableFriendsData = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Rebuilt whole by UpdateRank each time a rank answer arrives; it also holds the player's
        /// own entry under their id.
        /// </summary>
        public List<KeyValuePair<string, Dictionary<string, string>>> sortedFriendsData = new List<KeyValuePair<string, Dictionary<string, string>>>();
        /// <summary>
        /// The keys of friendsData as they stood after the last friends load.
        /// </summary>
        public List<string> friendsId = new List<string>();
        // Sender's friend id -> pending gift request id.
        public Dictionary<string, string> messages = new Dictionary<string, string>();

        /// <summary>
        /// The player's name and picture, filled asynchronously; UpdateRank uses whatever it holds
        /// at that moment, which may still be empty.
        /// </summary>
        private Dictionary<string, string> myData = new Dictionary<string, string>();

        private static FacebookUtilities instance;

        public static FacebookUtilities Instance
        {
            get { return instance; }
        }

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            // A login the device kept from an earlier start loads its friends at once.
            FB.Init(() =>
            {
                if (FB.IsLoggedIn)
                {
                    LoadFriends();
                }
            });
        }

        public bool CheckFacebookLogin()
        {
            return FB.IsLoggedIn;
        }

        private string Id
        {
            // Read from the current access token on each use, so it needs a login.
            get { return AccessToken.CurrentAccessToken.UserId; }
        }

        public void LoginWithFacebook()
        {
            FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, result =>
            {
                // The callback runs whether or not login succeeded; FB.IsLoggedIn, not the result,
                // decides which.
                if (!FB.IsLoggedIn)
                {
                    Debug.Log("Facebook login failed: " + result.Error);
                    return;
                }
                // An empty stored FacebookID means this save was never linked to an account;
                // ReadCloudData uses this to decide whether to show the first-login notice.
                bool firstLogin = UserData.Instance.GetService().FacebookID == string.Empty;
                UserData.Instance.GetService().FacebookID = Id;
                // The friends load and the cloud read run concurrently, and neither waits for the
                // other.
                LoadFriends();
                EventManager.Instance.TriggerEvent(Constants.FacebookStatusChanged);
                StartCoroutine(ReadCloudData(firstLogin));
            });
        }

        public void LogOutFacebook()
        {
            friendsData.Clear();
            invitableFriendsData.Clear();
            sortedFriendsData.Clear();
            friendsId.Clear();
            messages.Clear();
            // The badge follows the emptied inbox only while still logged in.
            MainSceneUIManager.Instance.CheckMessages();
            FB.LogOut();
            // These three dialog singletons are used directly, so they must already exist when
            // logging out.
            FriendListDlg.Instance.ClearListAfterLogout();
            InboxDlg.Instance.ClearListAfterLogout();
            InviteFriendsDlg.Instance.ClearListAfterLogout();
            EventManager.Instance.TriggerEvent(Constants.FacebookStatusChanged);
        }

        private void LoadFriends()
        {
            // Three Graph calls go out together and finish in any order; the rank is computed when
            // the friends list arrives, using myData as it is at that time.
            FB.API(Constants.GetMyFbDataAddress, HttpMethod.GET, result => myData = Person(Answer(result)));
            FB.API(Constants.GetFriendFbApiAddress, HttpMethod.GET, result =>
            {
                // The whole dictionary is replaced, so an answer without a data list leaves an
                // empty friend list rather than the old one.
                friendsData = People(result);
                friendsId = friendsData.Keys.ToList();
                UpdateRank();
            });
            FB.API(Constants.GetInvitableFriendsAddress, HttpMethod.GET, result => invitableFriendsData = People(result));
            LoadRequests();
        }

        // The pending gift requests, by sender, and the main menu's inbox badge.
        private void LoadRequests()
        {
            FB.API("me/apprequests", HttpMethod.GET, result =>
            {
                messages.Clear();
                foreach (Dictionary<string, object> request in Data(result))
                {
                    // Keyed by sender, so when one friend has several pending requests, only the
                    // last one listed is kept.
                    messages[(string)Obj(request["from"])["id"]] = (string)request["id"];
                }
                // Skipped when no main menu is loaded.
                if (MainSceneUIManager.Instance != null)
                {
                    MainSceneUIManager.Instance.CheckMessages();
                }
            });
        }

        public void SaveAllData(UserDataStruct data)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", Id);
            form.AddField("data", JsonConvert.SerializeObject(data));
            // done is null, so the answer is ignored and a failed upload is only logged by
            // Request.
            StartCoroutine(Request(UnityWebRequest.Post(Constants.SaveAllDataAddress, form), null));
        }

        public void GetAllData()
        {
            StartCoroutine(ReadCloudData(false));
        }

        // No cloud record (or no server): a first login gets its bonus. A record on a fresh save (no level
        // won) can only be taken; one that differs from the local save is offered beside it. No record or
        // the same one marks the save as recovered, so the menu stops asking.
        IEnumerator ReadCloudData(bool firstLogin)
        {
            string text = null;
            // Request gives null on a network error and the body otherwise, so null means no
            // answer and an empty string means the server has no record.
            yield return Request(UnityWebRequest.Get(Constants.GetDataAddress + WWW.EscapeURL(Id)), answer => text = answer);
            UserDataStruct local = UserData.Instance.GetService();
            // Only an empty answer counts as recovered; a failed request (null) leaves
            // RecoveredData as it was.
            if (text == string.Empty)
            {
                local.RecoveredData = true;
            }
            if (string.IsNullOrEmpty(text))
            {
                if (firstLogin)
                {
                    local.FirstTimeLogin = true;
                    DialogManager.Instance.ShowDialog("LoginNoticeDlg");
                }
                yield break;
            }
            // Replace makes lists in the JSON overwrite the defaults of a new UserDataStruct
            // instead of being appended to them.
            UserDataStruct cloud = JsonConvert.DeserializeObject<UserDataStruct>(text, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
            // Only level and coins are compared; matching on both counts as the same save even if
            // other fields differ.
            if (cloud.Level == local.Level && cloud.Coin == local.Coin)
            {
                local.RecoveredData = true;
            }
            else if (local.Level == 1)
            {
                DialogManager.Instance.ShowDialog("ForceRecoverDlg");
                ForceRecoverDlg.Instance.DisplayUserData(cloud);
            }
            else
            {
                // The cloud copy is handed to the dialog before it is shown.
                RecoverDlg.Instance.SetCloudData(cloud);
                RecoverDlg.Instance.DisplayUserData();
                DialogManager.Instance.ShowDialog("RecoverDlg");
            }
        }

        public void SubmitCurrentLevel()
        {
            string url = Constants.SubmitScoreAddress + "id=" + WWW.EscapeURL(Id) + "&level=" + UserData.Instance.GetService().Level;
            // The ranking is reloaded whatever the answer was, since the callback ignores it.
            StartCoroutine(Request(UnityWebRequest.Get(url), answer => UpdateRank()));
        }

        // Me and my friends, highest level first; without a level from the server at the end.
        private void UpdateRank()
        {
            // A copy, so adding the player's own entry leaves friendsData unchanged.
            Dictionary<string, Dictionary<string, string>> people = new Dictionary<string, Dictionary<string, string>>(friendsData);
            people[Id] = myData;
            // All ids go in one comma-joined, escaped query; for example, ids 11, 22 and 33 are
            // sent as 11%2C22%2C33.
            string url = Constants.GetRankList + WWW.EscapeURL(string.Join(",", people.Keys));
            StartCoroutine(Request(UnityWebRequest.Get(url), answer =>
            {
                Dictionary<string, object> levels = Functions.Instance.GetJsonDeserializedData(answer) ?? new Dictionary<string, object>();
                // An id missing from the answer gets an empty level and sorts as -1, below every
                // real level: levels 7, none and 12 order as 12, 7, none. The server's values must
                // parse as integers.
                sortedFriendsData = people.Select(p => new KeyValuePair<string, Dictionary<string, string>>(p.Key,
                        new Dictionary<string, string>(p.Value) { ["level"] = levels.ContainsKey(p.Key) ? levels[p.Key].ToString() : string.Empty }))
                    .OrderByDescending(p => p.Value["level"] == string.Empty ? -1 : int.Parse(p.Value["level"])).ToList();
            }));
        }

        public void SendGift(List<string> friendIds)
        {
            // Only once the platform reports the requests sent (not cancelled, no error) are the
            // friends marked as sent and the gift counter advanced by their number.
            AppRequest("A gift of coins for you!", "gift", friendIds, () =>
            {
                UserData.Instance.GetService().SentFriends.AddRange(friendIds);
                AchievementManager.Instance.AchievementProgressForward(Constants.TypeGiftSent, friendIds.Count);
                UserData.Instance.Save();
                FriendListDlg.Instance.CheckSentFriends();
            });
        }

        public void InviteFriend(List<string> friendIds)
        {
            // Taken before the request, so the achievement counts the friends selected now, even
            // if the list changes before the callback.
            int count = friendIds.Count;
            AppRequest("Come and play with me!", "invite", friendIds, () =>
            {
                AchievementManager.Instance.AchievementProgressForward(Constants.TypeFriendInvited, count);
                UserData.Instance.Save();
            });
        }

        private void AppRequest(string message, string kind, List<string> to, Action sent)
        {
            // An empty selection sends nothing and never calls sent.
            if (to.Count > 0)
            {
                // A copy of the list is passed, so later changes to the caller's list do not reach
                // the request.
                FB.AppRequest(message, to: new List<string>(to), data: kind, title: message, callback: result =>
                {
                    if (!Failed(result))
                    {
                        sent();
                    }
                });
            }
        }

        // The gift's coins are paid here: the inbox only flies an empty reward.
        public void DeleteRequest(string requestId)
        {
            // Deleting the request on the server is what claims it: coins are paid only when the
            // delete succeeds, and the inbox is then reloaded.
            FB.API(requestId, HttpMethod.DELETE, result =>
            {
                if (!Failed(result))
                {
                    UserData.Instance.GetService().Coin += GameConfig.Prices[GameConfig.SendGiftReward];
                    UserData.Instance.Save();
                    EventManager.Instance.TriggerEvent(Constants.UserDataChanged);
                    LoadRequests();
                }
            });
        }

        public void ShareLink()
        {
            FB.ShareLink(new Uri("https://play.google.com/store/apps/details?id=" + GeneralConfig.PackageName), "Come and play with me!", callback: result =>
            {
                // A cancelled share counts as a failure.
                EventManager.Instance.TriggerEvent(Failed(result) ? Constants.ShareLinkFailed : Constants.ShareLinkSuccess);
            });
        }

        private static bool Failed(IResult result)
        {
            return result.Cancelled || !string.IsNullOrEmpty(result.Error);
        }

        // Sends the request and hands its answer to done: null when it failed.
        IEnumerator Request(UnityWebRequest www, Action<string> done)
        {
            yield return www.SendWebRequest();
            Debug.Log(www.url + ": " + (www.error ?? "ok"));
            if (done != null)
            {
                // An empty or null error means success and the body is passed on; done still runs
                // on failure, receiving null.
                done(string.IsNullOrEmpty(www.error) ? www.downloadHandler.text : null);
            }
        }

        private static Dictionary<string, object> Obj(object o)
        {
            return (Dictionary<string, object>)o;
        }

        private static Dictionary<string, object> Answer(IResult result)
        {
            return Functions.Instance.GetJsonDeserializedData(result.RawResult) ?? new Dictionary<string, object>();
        }

        // The items of a Graph list answer.
        private static IEnumerable<Dictionary<string, object>> Data(IResult result)
        {
            Dictionary<string, object> answer = Answer(result);
            // Answers without a data key yield no items instead of failing.
            return answer.ContainsKey("data") ? ((List<object>)answer["data"]).Select(Obj) : new Dictionary<string, object>[0];
        }

        private static Dictionary<string, Dictionary<string, string>> People(IResult result)
        {
            // Ids in the answer must be distinct, because ToDictionary throws on a repeated key.
            return Data(result).ToDictionary(p => (string)p["id"], Person);
        }

        private static Dictionary<string, string> Person(Dictionary<string, object> person)
        {
            // Missing fields become empty strings; the picture url is read from the nested
            // picture, then data, then url objects.
            return new Dictionary<string, string>
            {
                { "name", person.ContainsKey("name") ? (string)person["name"] : string.Empty },
                { "picture", person.ContainsKey("picture") ? (string)Obj(Obj(person["picture"])["data"])["url"] : string.Empty }
            };
        }
    }
}
