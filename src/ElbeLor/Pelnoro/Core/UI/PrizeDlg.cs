/*
 * Shows progress toward an extra-word prize and lets the player claim it, either plainly or by
 * sharing a link for a larger payout. Show subscribes three handlers (coin fly complete, share
 * failed, share succeeded), fills the progress text and bar from the user data service and
 * ExtraWordConfig, then ShowPrizeAnime decides whether the prize is claimable and sets
 * rewardAvailable. A claim runs GivePrize, which deducts the required word count, starts a coin
 * fly and advances ExtraWordLevel; the coin fly completion event then closes the dialog. Close and
 * BtnHelpClicked unsubscribe the handlers and reset the box coin, and Close turns the scene's
 * prize animation back on when another prize is already earned.
 */
using System.Collections;
using DG.Tweening;
using Facebook.Unity;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class PrizeDlg : Dialog
    {
        /// <summary>
        /// Static reference assigned in Awake, so the most recently awakened PrizeDlg is the one
        /// Instance returns.
        /// </summary>
        private static PrizeDlg instance = null;
        public Animator titleAnim;
        public Text rewardProgress;
        public Text rewardCoinNum;
        public GameObject rewardCoinLight;
        public Button nextBtn;
        public Button closeBtn;
        public Button shareBtn;
        public Text nextBtnLabel;

        /// <summary>
        /// Set true by ShowPrizeAnime when the found words reach the requirement and cleared by
        /// GivePrize; it decides between claiming and closing in BtnNextClicked and whether Show
        /// offers the share button.
        /// </summary>
        public bool rewardAvailable = false;
        public Image slider;
        public GameObject rewardCoin;
        public GameObject progressBarCoin;
        public GameObject shareCoin;
        private GameObject reward;
        public Text bonusCoin;

        public GameObject BoxCoin;
        public GameObject BoxSpine;
        public GameObject BoxImage;


        /// <summary>
        /// Local position of BoxCoin recorded in Start; Close, BtnHelpClicked and PlayBoxCoinAnime
        /// put the coin back here after its rise tween has moved it.
        /// </summary>
        private UnityEngine.Vector3 boxCoinInitPos;
        /// <summary>
        /// Built once in Awake so that StopListening receives the same delegate instances that
        /// StartListening registered in Show.
        /// </summary>
        private UnityAction coinFly;
        private UnityAction shareLinkSucc;
        private UnityAction shareLinkFail;
        public GameObject Buttons;
        public GameObject BtnClose;

        public static PrizeDlg Instance
        {
            get
            {
                return instance;
            }
        }

        protected override void Awake()
        {
            instance = this;
            coinFly = new UnityAction(CoinFlyEnd);
            shareLinkFail = new UnityAction(ShareLinkFail);
            shareLinkSucc = new UnityAction(ShareLinkSucc);
        }

        protected override void Start()
        {
            this.slider.SetNativeSize();

            // The box coin starts hidden at zero scale and only appears when PlayBoxCoinAnime
            // grows and raises it.
            BoxCoin.SetActive(false);
            BoxCoin.transform.localScale = Vector3.zero;
            boxCoinInitPos = BoxCoin.transform.localPosition;
        }

        private void ShowTitle()
        {
            titleAnim.SetTrigger("show");
        }
        
        private void CoinFlyEnd()
        {
            // The coin fly event can arrive while this dialog is inactive, so it closes only when
            // it is active.
            if (gameObject.activeSelf)
            {
                Close();
            }
        }

        private void ShareLinkSucc()
        {
            // A successful share pays the 1.5x reward and closes at once instead of waiting for
            // the coin fly to finish.
            if (gameObject.activeSelf)
            {
                Debug.Log("Share link and claim prize.");
                Functions.Instance.UmengAnalysis("ShareExtraWord");
                GivePrize(true);
                Close();
            }
        }

        private void ShareLinkFail()
        {
            // Re-enables the buttons that BtnShareClicked disabled, so the player can share again
            // or claim normally.
            ToggleBtnClick(true);
        }

        /// <summary>
        /// With ifShare the payout is the level reward times 1.5, truncated: reward 40 gives 60,
        /// reward 25 gives 37. The requirement is subtracted rather than the count being zeroed, so
        /// surplus words carry over: found 12, required 10 leaves 2.
        /// </summary>
        public void GivePrize(bool ifShare)
        {
            Debug.Log("give prize");
            int coinNum = 0;
            ToggleBtnClick(false);
            Debug.Log("reward num " + coinNum.ToString());
            Debug.Log("UserData.Instance.GetService ().ExtraWordLevel  " + UserData.Instance.GetService().ExtraWordLevel);
            
            rewardAvailable = false;
            
            // Must run before the level increment below, because the deduction uses the current
            // level's requirement.
            UserData.Instance.GetService().LevelExtraWordFound -= ExtraWordConfig.GetRequiredWord(UserData.Instance.GetService().ExtraWordLevel);

            if (ifShare)
            {
                coinNum = (int)(ExtraWordConfig.GetReward(UserData.Instance.GetService().ExtraWordLevel) * 1.5f);
                TopCanvasManager.Instance.ShowRewardCoin(shareCoin.transform.position, Functions.Instance.GetCurrentCoinImage().transform.position, 0, coinNum, 3);                
                
            }
            else
            {
                coinNum = ExtraWordConfig.GetReward(UserData.Instance.GetService().ExtraWordLevel);
                
                // Stops the looping pulse tween on the box coin before hiding it; the coin fly
                // then starts from the box coin's current world position.
                BoxCoin.transform.DOKill();
                BoxCoin.SetActive(false);
                TopCanvasManager.Instance.ShowRewardCoin(BoxCoin.transform.position, Functions.Instance.GetCurrentCoinImage().transform.position, 0, coinNum, 3); 
            }
            
            // After this increment, every later GetRequiredWord and GetReward lookup, including
            // the one in Close, refers to the next level.
            UserData.Instance.GetService().ExtraWordLevel++;

            // Clears the scene's prize indicator; Close may switch it back on if the carried-over
            // words already meet the next requirement.
            GameSceneUIManager.Instance.StopPrizeAnim();
            GameSceneUIManager.Instance.prizeShowing = false;
        }

        public void BtnShareClicked()
        {
            Debug.Log("BtnShareClicked");

            // The outcome arrives through the ShareLinkSuccess or ShareLinkFailed events handled
            // above, and the buttons stay disabled until one arrives.
            FacebookUtilities.Instance.ShareLink();
            
            ToggleBtnClick(false);
        }

        public void BtnNextClicked()
        {
            ToggleBtnClick(false);
            
            // When rewardAvailable is false the dialog is only showing progress, so Next simply
            // closes.
            if (rewardAvailable)
            {
                GivePrize(false);
            }
            else
            {
                Close();
            }
        }

        public override void Close()
        {
            base.Close();
            
            // Pairs with the StartListening calls in Show so that a closed dialog does not react
            // to later coin flies or share results.
            EventManager.Instance.StopListening(Constants.CoinFlyComplete, coinFly);
            EventManager.Instance.StopListening(Constants.ShareLinkFailed, shareLinkFail);
            EventManager.Instance.StopListening(Constants.ShareLinkSuccess, shareLinkSucc);

            // Example: after deducting 10 of 12 found words, 2 remain; if the next level also
            // requires 2, the scene prize animation is shown again so another prize can be
            // claimed.
            if (UserData.Instance.GetService().LevelExtraWordFound >= ExtraWordConfig.GetRequiredWord(UserData.Instance.GetService().ExtraWordLevel))
            {
                GameSceneUIManager.Instance.DisplayPrizeAnim();
            }
            
            // Resets the box coin so the next Show starts it hidden, unscaled and at its original
            // position.
            BoxCoin.transform.localScale = Vector3.zero;
            BoxCoin.transform.localPosition = boxCoinInitPos;
            BoxCoin.SetActive(false);
        }

        public void BtnCloseClicked()
        {
            ToggleBtnClick(false);
            Close();
        }

        public override void Show()
        {
            // Buttons are re-enabled and listeners registered before base.Show, so clicks and
            // events work as soon as the dialog appears.
            ToggleBtnClick(true);
            EventManager.Instance.StartListening(Constants.CoinFlyComplete, coinFly);
            EventManager.Instance.StartListening(Constants.ShareLinkFailed, shareLinkFail);
            EventManager.Instance.StartListening(Constants.ShareLinkSuccess, shareLinkSucc);

            Debug.Log("show prize dlg");
            
            BoxCoin.transform.DOKill();

            base.Show();
            
            rewardProgress.text = UserData.Instance.GetService().LevelExtraWordFound + "/" + ExtraWordConfig.GetRequiredWord(UserData.Instance.GetService().ExtraWordLevel);
            rewardCoinNum.text = "+" + (ExtraWordConfig.GetReward(UserData.Instance.GetService().ExtraWordLevel)).ToString();
            this.slider.SetNativeSize();

            // Fill is found divided by required: 7 of 10 gives 0.7, and 12 of 10 gives 1.2, which
            // Image.fillAmount clamps to 1.
            float progress = (float)UserData.Instance.GetService().LevelExtraWordFound / ExtraWordConfig.GetRequiredWord(UserData.Instance.GetService().ExtraWordLevel);
            slider.fillAmount = progress;
            Debug.Log(" progress " + progress);

            // Must run before the share check below, because it is what sets rewardAvailable for
            // this showing.
            ShowPrizeAnime();

            if (FacebookUtilities.Instance != null && FacebookUtilities.Instance.CheckFacebookLogin() && rewardAvailable)
            {
                shareBtn.gameObject.SetActive(true);
                // Shows the share payout using the same 1.5x truncation as GivePrize, so the label
                // matches the amount paid.
                bonusCoin.text = "+" + (int)(ExtraWordConfig.GetReward(UserData.Instance.GetService().ExtraWordLevel) * 1.5f);
            }
            else
            {
                shareBtn.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Opens the how-to-play dialog and does the same cleanup as Close, but uses Hide, so
        /// Close's prize-animation check does not run.
        /// </summary>
        public void BtnHelpClicked()
        {
            DialogManager.Instance.ShowDialog("HowToPlayExtraDlg");
            EventManager.Instance.StopListening(Constants.CoinFlyComplete, coinFly);
            EventManager.Instance.StopListening(Constants.ShareLinkFailed, shareLinkFail);
            EventManager.Instance.StopListening(Constants.ShareLinkSuccess, shareLinkSucc);
            
            BoxCoin.transform.localScale = Vector3.zero;
            BoxCoin.transform.localPosition = boxCoinInitPos;
            BoxCoin.SetActive(false);
            Hide();
        }

        private void ShowPrizeAnime()
        {
            // Claimable state: the animated box replaces the static image, Buttons replaces the
            // lone close button, and the coin light starts rotating.
            if (UserData.Instance.GetService().LevelExtraWordFound >= ExtraWordConfig.GetRequiredWord(UserData.Instance.GetService().ExtraWordLevel))
            {
                Debug.Log("all found");
                BoxImage.gameObject.SetActive(false);

                // Clearing the name first makes the following assignment a change even when the
                // name was already set, so the animation starts again.
                BoxSpine.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = string.Empty;
                BoxSpine.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "animation";
                BoxSpine.gameObject.SetActive(true);
                
                PlayBoxCoinAnime();
                
                Buttons.SetActive(true);
                BtnClose.SetActive(false);
                
                rewardAvailable = true;

                rewardCoinLight.SetActive(true);
                // iTween RotateBy counts in full turns, so z -1 with time 12 and a linear looped
                // ease turns the light once, in the negative direction, every 12 seconds.
                Hashtable lightRotateParams = new Hashtable();
                lightRotateParams.Add("z", -1);
                lightRotateParams.Add("time", 12);
                lightRotateParams.Add("easeType", iTween.EaseType.linear);
                lightRotateParams.Add("loopType", "loop");
                iTween.RotateBy(rewardCoinLight, lightRotateParams);
                
                

            }
            else
            {
                Buttons.SetActive(false);
                BtnClose.SetActive(true);
                
                BoxImage.gameObject.SetActive(true);
                BoxSpine.gameObject.SetActive(false);

                rewardCoinLight.SetActive(false);
            }
        }

        /// <summary>
        /// Grows the coin from 0 to 1 over 0.3 s while it is still hidden, then after a 1 s delay
        /// raises it to local y 165 over 0.3 s. OnStart makes it visible only when the rise begins,
        /// and OnComplete starts an endless 1 to 1.05 yoyo pulse that only DOKill in Show or
        /// GivePrize stops.
        /// </summary>
        private void PlayBoxCoinAnime()
        {
            BoxCoin.transform.localScale = Vector3.zero;
            BoxCoin.SetActive(false);
            BoxCoin.transform.localPosition = boxCoinInitPos;
            
            BoxCoin.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            BoxCoin.transform.DOLocalMoveY(165, 0.3f).SetEase(Ease.OutBack).SetDelay(1f).OnStart(() =>
            {
                BoxCoin.SetActive(true);
            }).OnComplete(() =>
            {
                BoxCoin.transform.DOScale(new Vector3(1.05f, 1.05f, 1f), 0.8f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
            });
        }
        
        /// <summary>
		/// Toggle button click.
		/// </summary>
		/// <param name="isEnable">is button enable.</param>
		public void ToggleBtnClick (bool isEnable)
		{
            // With raycastTarget off the Images ignore pointer hits, so the buttons stay visible
            // but take no clicks; this blocks repeated taps while a payout or share is pending.
            nextBtn.gameObject.GetComponent<Image>().raycastTarget = isEnable;
            closeBtn.gameObject.GetComponent<Image>().raycastTarget = isEnable;
            shareBtn.gameObject.GetComponent<Image>().raycastTarget = isEnable;
		}
		
		/// <summary>
        /// Raises the application pause event.
        /// </summary>
        void OnApplicationPause (bool pause) {
		    
		    // When the app regains focus, for example after leaving for the share flow, the
		    // buttons are re-enabled even if no share event arrived.
		    if (!pause)
		    {
		        ToggleBtnClick(true);
		    }
        }
    }
}
