/*
 * The game scene's canvas: the level title and chapter theme, the coins, and the buttons beside
 * the pan (hint, shuffle, the extra-word prize, the reward video, the super sale, settings). Like
 * the other scene canvases it sits under the persistent UI object and stays hidden outside its
 * scene. A hint costs Prices[HintPrice], less the daily spin's discount while it runs; the
 * tutorial's free hint (a discount of 100) costs nothing.
 */
using System;
using System.Collections;
using ElbeLor.Pelnoro.Conf;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
    /// <summary>
    /// Drives the game scene's canvas: its labels, the coin count and the row of buttons beside the
    /// pan. Awake moves it under the UI object and hides it; ShowUI shows it, hides the daily
    /// progress bar and fills in the coins and the hint price. While active it refreshes the coin
    /// label on each UserDataChanged event. Buttons either open a dialog by name or act on Pan,
    /// WordRegion and TutorialManager; the hint button also charges coins, counts the use toward
    /// achievements and saves.
    /// </summary>
    public class GameSceneUIManager : MonoBehaviour
    {
        public Text levelText;
        public Text chapterThemeText;
        public Text coinLabel;
        public GameObject topCoinImg;
        public Text hintPriceText;
        public GameObject buttons;
        public GameObject prizeBtn;
        public GameObject availableLight;
        public GameObject rewardVideoBtn;
        public GameObject superSaleBtn;
        public GameObject dailyProgressBar;
        public bool prizeShowing;

        private UnityAction userDataChanged;

        private static GameSceneUIManager instance;

        public static GameSceneUIManager Instance
        {
            get { return instance; }
        }

        void Awake()
        {
            instance = this;
            userDataChanged = new UnityAction(() => SetCoin(UserData.Instance.GetService().Coin));
            gameObject.transform.SetParent(GameObject.Find("UI").transform);
            gameObject.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            gameObject.transform.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 1);
            gameObject.SetActive(false);
        }

        void OnEnable()
        {
            EventManager.Instance.StartListening(Constants.UserDataChanged, userDataChanged);
        }

        void OnDisable()
        {
            EventManager.Instance.StopListening(Constants.UserDataChanged, userDataChanged);
        }

        public void ShowUI()
        {
            gameObject.SetActive(true);
            dailyProgressBar.SetActive(false);
            SetCoin(UserData.Instance.GetService().Coin);
            UpdateHintPrice();
        }

        public void HideUI()
        {
            gameObject.SetActive(false);
        }

        public void UpdateCamera()
        {
            Functions.Instance.UpdateCamera(gameObject, "UI", UIConfig.BaseUISortingOrder);
        }

        public void SetLevel(int level)
        {
            levelText.text = "Level " + level;
            // ChapterThemes is indexed by chapter minus one, so chapter 1 takes the first theme;
            // GetChapter must return at least 1 for the index to stay in range.
            chapterThemeText.text = GameConfig.ChapterThemes[LevelManager.Instance.GetChapter(level) - 1];
        }

        public void SetChapter()
        {
            // Same theme lookup as SetLevel, but from the saved CurrentLevel, and the level text
            // is left as it is.
            chapterThemeText.text = GameConfig.ChapterThemes[LevelManager.Instance.GetChapter(UserData.Instance.GetService().CurrentLevel) - 1];
        }

        public void SetCoin(int coin)
        {
            coinLabel.text = coin.ToString();
        }

        public void ShowButtons()
        {
            buttons.SetActive(true);
        }

        public void HideButtons()
        {
            buttons.SetActive(false);
        }

        public void ToggleAllBtnClickEvents(bool enable)
        {
            // Passing true includes inactive buttons, so hidden buttons get the same state and
            // keep it when they are shown.
            foreach (Button button in buttons.GetComponentsInChildren<Button>(true))
            {
                button.interactable = enable;
            }
        }

        public void ToggleSelectBtnClickEvents(string btnName, bool enable)
        {
            foreach (Button button in buttons.GetComponentsInChildren<Button>(true))
            {
                // Matching is by GameObject name: every button with that name changes, and none
                // does when no name matches.
                if (button.gameObject.name == btnName)
                {
                    button.interactable = enable;
                }
            }
        }

        public void AdjustUIForBannerAd()
        {
            // The bottom buttons move up by the banner's height.
            buttons.transform.localPosition = new Vector3(0, 150, 0);
        }

        /// <summary>
        /// A discount of 100 makes the hint free whatever the time. Otherwise the discount lasts
        /// HintDiscountDuration seconds from HintDiscountInitTime; inside that window the price is
        /// cut with integer division, e.g. price 25 and discount 30 give 25 * 70 / 100 = 17. After
        /// the window the full price applies.
        /// </summary>
        public int GetHintPrice()
        {
            UserDataStruct data = UserData.Instance.GetService();
            if (data.HintDiscountAmount == 100)
            {
                return 0;
            }
            // The cast to long makes the multiplication happen in long, so a long duration times
            // the ticks factor doesn't overflow int.
            long discountEnd = data.HintDiscountInitTime + (long)data.HintDiscountDuration * Constants.TicksToSeconds;
            if (DateTime.Now.Ticks < discountEnd)
            {
                return GameConfig.Prices[GameConfig.HintPrice] * (100 - data.HintDiscountAmount) / 100;
            }
            return GameConfig.Prices[GameConfig.HintPrice];
        }

        public void UpdateHintPrice()
        {
            ShowFreeHint(GetHintPrice() == 0);
        }

        public void ShowFreeHint(bool show)
        {
            // "Free" shows only when the price is 0; otherwise the price is worked out again for
            // the label.
            hintPriceText.text = show ? "Free" : GetHintPrice().ToString();
        }

        public void BtnHintClicked()
        {
            // A hint reveals a letter only in a normal game (WordRegion.ShowHint).
            if (GlobalVariables.GameType != Constants.NormalGame)
            {
                return;
            }
            UserDataStruct data = UserData.Instance.GetService();
            int price = GetHintPrice();
            // Too few coins opens the shop and charges nothing.
            if (data.Coin < price)
            {
                DialogManager.Instance.ShowDialog("ShopDlg");
                return;
            }
            data.Coin -= price;
            // The free hint is used up: with the discount reset to 0, the next hint costs the full
            // price.
            if (data.HintDiscountAmount == 100)
            {
                data.HintDiscountAmount = 0;
            }
            SetCoin(data.Coin);
            WordRegion.Instance.ShowHint();
            data.HintUsedCount++;
            AchievementManager.Instance.AchievementProgressForward(Constants.TypeHintUsed, 1);
            UpdateHintPrice();
            UserData.Instance.Save();
            // A live Tutorial2 means the hint tutorial is on screen, and using a hint completes
            // it.
            if (Tutorial2.Instance != null)
            {
                TutorialManager.Instance.FinishTutorial();
            }
        }

        public void BtnShuffleClicked()
        {
            Pan.Instance.Shuffle();
        }

        public void BtnPrizeClicked()
        {
            DialogManager.Instance.ShowDialog("PrizeDlg");
            // TutorialProgress 6 is the prize button step, so opening the prize dialog completes
            // it; the manager may be absent, hence the null check.
            if (TutorialManager.Instance != null && UserData.Instance.GetService().TutorialProgress == 6)
            {
                TutorialManager.Instance.FinishTutorial();
            }
        }

        public void DisplayPrizeAnim()
        {
            prizeShowing = true;
            availableLight.SetActive(true);
            // Any running iTween on the button is stopped first, so repeated calls don't stack
            // punch animations.
            iTween.Stop(prizeBtn);
            Hashtable hash = new Hashtable();
            hash.Add("amount", new Vector3(0.16f, 0.16f, 0));
            hash.Add("time", 1f);
            hash.Add("loopType", "loop");
            iTween.PunchScale(prizeBtn, hash);
        }

        public void StopPrizeAnim()
        {
            iTween.Stop(prizeBtn);
            // The scale goes back to one because a stopped punch can leave the button part-way
            // through its bounce.
            prizeBtn.transform.localScale = Vector3.one;
            availableLight.SetActive(false);
        }

        public void ShowRewardVideoBtn()
        {
            // Shown only if a reward video is loaded at the moment of the call; the button does
            // not update on its own later.
            rewardVideoBtn.SetActive(ElbeLorAdManager.Instance.IsRewardVideoLoaded());
        }

        public void BtnRewardVideoClicked()
        {
            DialogManager.Instance.ShowDialog("RewardVideoDlg");
        }

        public void ShowSuperSale()
        {
            // Shown only when Level is strictly above the super sale's start level and
            // SuperSaleManager allows it.
            superSaleBtn.SetActive(UserData.Instance.GetService().Level > GameConfig.StartLevels[GameConfig.SuperSaleStartLevel] && SuperSaleManager.IsShowSuperSale());
        }

        public void BtnSuperSaleClicked()
        {
            DialogManager.Instance.ShowDialog("SuperSaleDlg");
        }

        public void BtnSettingClicked()
        {
            DialogManager.Instance.ShowDialog("GameSettingDlg");
        }

        public void Share()
        {
            FacebookUtilities.Instance.ShareLink();
        }

        private UnityAction butterflyFlown;

        // The butterflies collected today; each one that reaches the bar adds to it.
        public void InitProgressBar()
        {
            dailyProgressBar.SetActive(true);
            UpdateProgressBar();
            if (butterflyFlown == null)
            {
                butterflyFlown = new UnityAction(UpdateProgressBar);
                EventManager.Instance.StartListening(Constants.ButterflyFlyComplete, butterflyFlown);
            }
        }

        void UpdateProgressBar()
        {
            // The label shows the saved ButterflyNum as a plain number.
            dailyProgressBar.GetComponentInChildren<Text>().text = UserData.Instance.GetService().ButterflyNum.ToString();
        }
    }
}
