/*
 * Tells the player about the social login and grants a coin bonus on the first login. Confirming
 * the bonus locks both buttons, clears and saves the first-login flag, submits the current level
 * and starts a coin flight. The dialog closes when CoinFlyComplete fires, because Close is its
 * listener while the dialog is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;
using DG.Tweening;
using UnityEngine.Events;

namespace ElbeLor.Pelnoro.Core.UI {
	public class LoginNoticeDlg : Dialog {
		
		public Image firstTimeLoginBonus;
		public Text loginBonusText;
		public Button buttonConfirm;
		public Button buttonClose;
		UnityAction eventListener;

		protected override void Awake() {
			base.Awake(); 

			// Close is the handler, so the end of the coin flight closes the dialog.
			eventListener = new UnityAction(Close);
		}
		
		protected override void Start() {
			base.Start();

			// Start runs only once, so OnEnable repeats the bonus image check on later openings.
			if (UserData.Instance.GetService().FirstTimeLogin){
				firstTimeLoginBonus.gameObject.SetActive(true);
				loginBonusText.text = "+" + GameConfig.Prices[GameConfig.FacebookLoginReward].ToString();
			}else{
				firstTimeLoginBonus.gameObject.SetActive(false);
				loginBonusText.text = string.Empty;
			}
		}

		public void BtnConfirm(){

			if (UserData.Instance.GetService().FirstTimeLogin)
			{
				// Both buttons stay off until the flight ends, so no second click or early close
				// can happen during it.
				buttonConfirm.interactable = false;
				buttonClose.interactable = false;

				UserData.Instance.GetService().FirstTimeLogin = false;
                
                UserData.Instance.Save();

				FacebookUtilities.Instance.SubmitCurrentLevel();

				TopCanvasManager.Instance.ShowRewardCoin(buttonConfirm.transform.position, Functions.Instance.GetCurrentCoinImage().transform.position, 0,GameConfig.Prices[GameConfig.FacebookLoginReward], 3);
			}
			else{	
				Close();
				}
		}

		public void OnEnable()
        {
			buttonConfirm.interactable = true;
			buttonClose.interactable = true;

			EventManager.Instance.StartListening(Constants.CoinFlyComplete, eventListener);


            if (UserData.Instance.GetService().FirstTimeLogin)
                firstTimeLoginBonus.gameObject.SetActive(true);
            else
                firstTimeLoginBonus.gameObject.SetActive(false);
        }

        void OnDisable()
        {
			// Leaving the dialog by any route clears the first-login flag, so the bonus isn't
			// shown again.
			if (UserData.Instance.GetService().FirstTimeLogin)
			{
				UserData.Instance.GetService().FirstTimeLogin = false;
			}

			EventManager.Instance.StopListening(Constants.CoinFlyComplete, eventListener);
        }
		
        void Update()
        {

        }
	}
}
