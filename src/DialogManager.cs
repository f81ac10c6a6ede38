/*
 * Builds dialog prefabs from Resources under a given root, keeps them by name in dialogInstances,
 * and shows or hides them through their Dialog component. CreateDialog must have run for a name
 * before ShowDialog, HideDialog, or the loops over GameDialogs touch it, because those index the
 * dictionary directly and throw on a missing key. On Awake the manager parents itself under the
 * scene object named UI. UpdateCamera reattaches its Canvas to the current main camera.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;

public class DialogManager : MonoBehaviour {
	private static DialogManager instance;
	/// <summary>
	/// CloseAllDialogs and IsDialogShowing walk these names, so each one must already be created.
	/// </summary>
	private string[] gameDialogs = new string[]{"GameSettingDlg", "ShopDlg","GameWinDlg","MainSettingDlg","PrizeDlg",
		"HowToPlayDlg", "HowToPlayExtraDlg", "ContactUsDlg", "QuitDlg", "RateDlg",
		"FriendListDlg", "InboxDlg", "RecoverDlg", "ForceRecoverDlg", "LogoutWarningDlg",
		"LoginNoticeDlg", "DailySpinDlg", "MoreComingDlg", "RewardVideoCoinDlg", "RewardVideoDlg",
		"InviteFriendsDlg", "SuperSaleDlg", "UpdateDlg", "HavingFunDlg", "InfoDlg",
		"AchievementDlg", "DailyWinDlg", "WelcomeBackDlg", "RewardUpdateDlg", "DailyCompleteDlg",
		"RateRewardDlg"};
	public Dictionary<string, GameObject> dialogInstances = new Dictionary<string, GameObject>();

	public string[] GameDialogs {
		get { return this.gameDialogs; }
	}

	public static DialogManager Instance {
		get { return instance; }
	}

	public void Awake() {
        Debug.Log("Dialog manager awake");
        // The object named "UI" must exist when this wakes, since it is looked up by name.
        instance = this;

		//We set its parent to UI
		gameObject.transform.SetParent(GameObject.Find("UI").transform);
		//We change its position and scale to correct values
		this.gameObject.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
		this.gameObject.transform.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 1);
	}

	public void UpdateCamera()
	{
		// Binds the Canvas to the current main camera and puts dialogs in the UI sorting layer at
		// the configured order.
		this.GetComponent<Canvas>().worldCamera = Camera.main;
		this.GetComponent<Canvas>().sortingLayerName = "UI";
		this.GetComponent<Canvas>().sortingOrder = UIConfig.DialogSortingOrder;
		this.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
		this.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 1);
	}

	public void CreateDialog(GameObject root, string name) {
		GameObject dialog = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/UI/Dialogs/" + name));

		//We set its parent to UI
		dialog.transform.SetParent(root.transform);
		//We change its position and scale to correct values
		dialog.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
		// The depth offset scales with the aspect ratio. For example, a 1080 × 1920 screen gives
		// 0.5625, so z is about -9600.
		dialog.transform.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, -17066.666f * (Screen.width / (float)Screen.height));

		// Add throws on a duplicate name, so each dialog is created only once per manager.
		dialogInstances.Add(name, dialog);
		// Starts inactive, so IsDialogShowing reports false until the dialog is shown.
		dialog.SetActive(false);

	}

	public void ShowDialog(string name) {
		// The four tutorial names share one TutorialDlg component, so they are looked up by that
		// type name rather than by the dialog name.
		if (name == "HowToPlayTutorialDlg1" || name == "HowToPlayTutorialDlg2" || name == "HintShuffleTutorialDlg" || name == "CoinWordTutorialDlg")
		{
			(dialogInstances[name].GetComponent("TutorialDlg") as Dialog).Show();
		}
		else
		{
			(dialogInstances[name].GetComponent(name) as Dialog).Show();
		}
	}

	public void HideDialog(string name) {
		// As CloseAllDialogs does, so the four tutorial names, whose component is TutorialDlg, are hidden too.
		dialogInstances[name].SendMessage("Hide");
	}

	public void CloseAllDialogs() {
		foreach (string dialogName in this.GameDialogs) {
			if (dialogInstances[dialogName].activeSelf) {
				Debug.Log("hide dialog " + dialogName);
				// SendMessage calls Hide by name on the components of the dialog object.
				dialogInstances[dialogName].SendMessage("Hide");
			}
		}
	}

	/// <summary>
	/// True as soon as any listed dialog's object is active.
	/// </summary>
	public bool IsDialogShowing() {
		foreach (string dialogName in this.GameDialogs) {
			if (dialogInstances[dialogName].activeSelf) {
				return true;
			}
		}

		return false;
	}
}
