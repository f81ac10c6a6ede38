/*
 * Shows the daily win reward. Continue makes both buttons ignore taps and flies 25 coins from the
 * button to the coin counter. When the CoinFlyComplete event arrives, the game switches to the
 * daily scene. The event is only listened to while the dialog is enabled, and each enable makes
 * both buttons tappable again.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;
using DG.Tweening;
using ElbeLor.Pelnoro.Core;

public class DailyWinDlg : Dialog {
	private static DailyWinDlg instance;
	private UnityEngine.Events.UnityAction eventListener = null;
	public GameObject bgLight;
	public GameObject btnClose;
	public GameObject btnContinue;

	public static DailyWinDlg Instance {
		get { return instance; }
	}

	protected override void Awake() {
		base.Awake();
		instance = this;
		this.eventListener = new UnityEngine.Events.UnityAction(CoinFlyEnd);
		Functions.Instance.LoopRotate(bgLight, 24f);
	}

	void OnEnable() {
		// Restored on every enable because BtnContinueClicked turns raycasts off.
		btnContinue.gameObject.GetComponent<Image>().raycastTarget = true;
		btnClose.gameObject.GetComponent<Image>().raycastTarget = true;
		EventManager.Instance.StartListening(Constants.CoinFlyComplete, this.eventListener);
	}
	void OnDisable() {
		EventManager.Instance.StopListening(Constants.CoinFlyComplete, this.eventListener);
	}

	protected override void Start() {
		base.Start();
	}

	// Update is called once per frame
	void Update(){

	}

	public void BtnContinueClicked() {
		// With raycastTarget off, further taps can't start a second coin flight while coins are
		// flying.
		btnContinue.gameObject.GetComponent<Image>().raycastTarget = false;
		btnClose.gameObject.GetComponent<Image>().raycastTarget = false;

		TopCanvasManager.Instance.ShowRewardCoin(btnContinue.transform.position,
			Functions.Instance.GetCurrentCoinImage().transform.position, 0, 25, 3);
	}

	private void CoinFlyEnd()
	{
		SceneSwitch.Instance.SwitchToDailyScene();
	}
}
