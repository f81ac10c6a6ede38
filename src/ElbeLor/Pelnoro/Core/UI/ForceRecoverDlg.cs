/*
 * Offers to replace local progress with a record from the server. DisplayUserData stores the cloud
 * record and shows its level and coins, and SelectCloud applies it. DisplayUserData must run
 * first, because SelectCloud uses the stored record.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
	public class ForceRecoverDlg : Dialog
	{
		public static ForceRecoverDlg instance = null;
		private UserDataStruct cloudData;
		public Text cloudLevelText;
		public Text cloudCoinText;

		public static ForceRecoverDlg Instance
		{
			get { return instance; }
		}

		protected override void Awake()
		{
			base.Awake();
			instance = this;
		}

		protected override void Start()
		{
			base.Start();
		}

		public void DisplayUserData(UserDataStruct userData)
		{
			cloudData = userData;
            cloudLevelText.text = cloudData.Level.ToString();
			cloudCoinText.text = cloudData.Coin.ToString();
		}

		public void SelectCloud()
		{
			// After recovery, both saved-progress flags are cleared and the data is saved. The
			// level is then submitted, the UI refreshed, listeners told through UserDataChanged,
			// and achievements initialised.
			UserData.Instance.RecoverDataFromServer(cloudData);
			UserData.Instance.GetService().RecoveredData = true;
			UserData.Instance.GetService().HasSavedProgress = false;
			UserData.Instance.GetService().DailyHasSavedProgress = false;
			UserData.Instance.Save();
			FacebookUtilities.Instance.SubmitCurrentLevel();
			MainSceneUIManager.Instance.UpdateUI();
			EventManager.Instance.TriggerEvent(Constants.UserDataChanged);
			AchievementManager.Init();
			// The login notice opens only on a first-time login, before this dialog closes.
			if (UserData.Instance.GetService().FirstTimeLogin) {
				DialogManager.Instance.ShowDialog("LoginNoticeDlg");
			}

			this.Close();
		}

		private void Update()
		{
		}
	}
}
