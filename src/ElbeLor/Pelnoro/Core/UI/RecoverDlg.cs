/*
 * Lets the player choose between cloud-saved and local progress. SetCloudData must be called
 * before DisplayUserData, which shows cloud and local level and coins side by side. SelectCloud
 * replaces local data with the cloud record, saves it, then refreshes the submitted level, the
 * main UI, listeners and achievements. SelectLocal keeps local progress but copies the
 * account-related fields from the cloud record.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
	public class RecoverDlg : Dialog
	{
		public Text cloudLevelText;
		public Text cloudCoinText;
		
		public Text localLevelText;
		public Text localCoinText;
		
		public static RecoverDlg instance;

		/// <summary>
		/// Holds whatever SetCloudData last passed in; DisplayUserData, SelectCloud and SelectLocal
		/// all read it.
		/// </summary>
		private UserDataStruct cloudData;

		public static RecoverDlg Instance
		{
			get
			{
				return instance;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			instance = this;
		}

		protected override void Start ()
		{
			base.Start();
		}

		public void DisplayUserData()
		{
			cloudLevelText.text = cloudData.Level.ToString();
			cloudCoinText.text = cloudData.Coin.ToString();
			
			localLevelText.text = UserData.Instance.GetService().Level.ToString();
			localCoinText.text = UserData.Instance.GetService().Coin.ToString();
		}

		public void SetCloudData(UserDataStruct data)
		{
			cloudData = data;
		}
		
		public void SelectCloud()
		{
			// cloudData is changed before it is passed to RecoverDataFromServer, so the recovered
			// data carries ProgressLevel -1 along with the cleared saved-progress flags set below.
			cloudData.ProgressLevel = -1;
			UserData.Instance.RecoverDataFromServer(cloudData);
			UserData.Instance.GetService().RecoveredData = true;
			UserData.Instance.GetService().HasSavedProgress = false;
			UserData.Instance.GetService().DailyHasSavedProgress = false;
			UserData.Instance.Save();
			FacebookUtilities.Instance.SubmitCurrentLevel();
			MainSceneUIManager.Instance.UpdateUI();
			EventManager.Instance.TriggerEvent (Constants.UserDataChanged);
			AchievementManager.Init();
			Close();
		}
		
		public void SelectLocal()
		{
			// Local progress is kept, while Facebook identity, login, sent-friends and ad-removal
			// state come from the cloud record; both choices end with RecoveredData true and a
			// save.
			UserData.Instance.GetService().FacebookID = cloudData.FacebookID;
			UserData.Instance.GetService().FirstTimeLogin = cloudData.FirstTimeLogin;
			UserData.Instance.GetService().SentFriends = cloudData.SentFriends;
			UserData.Instance.GetService().RemoveAdPurchased = cloudData.RemoveAdPurchased;
			UserData.Instance.GetService().RecoveredData = true;
			FacebookUtilities.Instance.SubmitCurrentLevel();
			UserData.Instance.Save();
			Close();
		}

		private void Update () {
		
		}
	}
}
