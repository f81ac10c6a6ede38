using System.Collections.Generic;
using UnityEngine;

namespace ElbeLor.Pelnoro.Core
{
    // SKELETON (issue 10 fills it): the social login.
    public class FacebookUtilities : MonoBehaviour
    {
        public Dictionary<string, Dictionary<string, string>> friendsData = new Dictionary<string, Dictionary<string, string>>();
        public Dictionary<string, Dictionary<string, string>> invitableFriendsData = new Dictionary<string, Dictionary<string, string>>();
        public List<KeyValuePair<string, Dictionary<string, string>>> sortedFriendsData = new List<KeyValuePair<string, Dictionary<string, string>>>();
        public List<string> friendsId = new List<string>();
        public Dictionary<string, string> messages = new Dictionary<string, string>();

        private static FacebookUtilities instance;

        public static FacebookUtilities Instance
        {
            get { return instance; }
        }

        void Awake()
        {
            instance = this;
        }

        public bool CheckFacebookLogin() { return false; }
        public void LoginWithFacebook() { }
        public void LogOutFacebook() { }
        public void SaveAllData(UserDataStruct data) { }
        public void GetAllData() { }
        public void SubmitCurrentLevel() { }
        public void SendGift(List<string> friendIds) { }
        public void DeleteRequest(string requestId) { }
        public void InviteFriend(List<string> friendIds) { }
        public void ShareLink() { }
    }
}
