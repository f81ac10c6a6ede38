/*
 * Runs one play session of the word puzzle scene. Start loads either a normal level or the daily
 * challenge, depending on the global game type. Loading clears and refills the pan and word region
 * from the level data, sets up the prize button and tutorials, and checks for delayed dialogs.
 * When the puzzle is solved, OnComplete either advances saved progress or records today's day,
 * then schedules fireworks and a win dialog. NextLevel removes the fireworks, fades the transition
 * and loads the next level, or ends the game once every level is passed. State is shared through
 * UserData and GlobalVariables.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;
using System;
using ElbeLor.Pelnoro.Core.UI;
using Umeng;
using Tween = DG.Tweening.Tween;
using DG.Tweening;

public class GameLogic : MonoBehaviour
{
    /// <summary>
    /// Update ignores all input, including the back key, while both this and tapToContinyeEnabled
    /// are false. ShowRateDlg clears it during its delay, and NextLevel restores it after the fade.
    /// </summary>
    public bool touchEnabled = true;
    public Text levelNameText;
    public GameObject fireworks;
    private int chapter;
    private int subChapter;
    private int level;
    private bool isGameComplete = false;
    public LevelData levelData;
    public bool tapToContinyeEnabled;
    public string winType;
    public bool collectExtraword;
    public bool firstTimePass;
    /// <summary>
    /// Distinct answer lengths of the current level, skipping Answers[0]. For example, answers at
    /// indices 1 to 3 of lengths 3, 3 and 5 give [3, 5].
    /// </summary>
    public List<int> wordsLength;
    /// <summary>
    /// Keeps every spawned firework so that NextLevel can destroy them all.
    /// </summary>
    public List<GameObject> fireworksList;

    /// <summary>
    /// Set in Awake, so the most recently awakened GameLogic is the one the static accessor
    /// returns.
    /// </summary>
    public static GameLogic instance;

    public static GameLogic Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Awake runs before any Start, so other components can use Instance in their Start, and
    /// wordsLength exists before any level loads.
    /// </summary>
    private void Awake()
    {
        instance = this;
        wordsLength = new List<int>();
    }

    void Start()
    {
        Instance.tapToContinyeEnabled = false;

        // Any game type other than these two constants leaves the scene without a loaded level.
        if (GlobalVariables.GameType == Constants.NormalGame)
        {
            LoadLevel(UserData.Instance.GetService().CurrentLevel);
        }
        else if (GlobalVariables.GameType == Constants.DailyChallenge)
        {
            LoadDailyChallenge();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if ((!touchEnabled) && (!tapToContinyeEnabled))
        {
            return ;
        }

        // for android back key
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Opens settings only when no dialog is up and no tutorial is running, so the back key
            // never stacks a second dialog.
            if (DialogManager.Instance.IsDialogShowing() == false && !GlobalVariables.ShowingTutorial) {
                DialogManager.Instance.ShowDialog("GameSettingDlg");
            }
        }
        if (Input.GetMouseButtonDown(0))
        {
        }
        else if (Input.GetMouseButtonUp(0))
        {
            
        }
    }

    public void AddBonus() {
        // Chapters are 1-based, so chapter 1 reads ChapterRewards[0].
        UserData.Instance.GetService().Coin += GameConfig.ChapterRewards[UserData.Instance.GetService().Chapter - 1];
        GameSceneUIManager.Instance.SetCoin(UserData.Instance.GetService().Coin);
    }

    public void DisplayInterstitialAd()
    {
        // The interstitial is skipped when a rate prompt or a pending super sale would appear
        // instead.
        bool show = true;

        // This is the same test ShowRateDlg uses. OnComplete calls this after CurrentLevel has
        // been incremented, so the check applies to the next level.
        if (GlobalVariables.RateDisplayed == false && IsShowRate(UserData.Instance.GetService().CurrentLevel))
        {
            show = false;
        }

        if (UserData.Instance.GetService().Level > GameConfig.StartLevels[GameConfig.SuperSaleStartLevel])
        {
            SuperSaleManager.UpdateSuperSale();
            if (SuperSaleManager.IsShowSuperSale() && !GlobalVariables.SuperSaleDisplayed)
            {
                show = false;
            }
        }

        Debug.Log("show ad " + show.ToString());
        if (show)
        {
            Umeng.Analytics.Event("ShowLevelWinInterstitial");
            ElbeLorAdManager.Instance.ShowInterstitial();
        }
    }

    public void OnComplete()
    {
        // Buttons hide and cells animate at 0.7 s, before the fireworks and win dialog that start
        // at 1.4 s.
        Timer.Schedule(this, 0.7f, delegate ()
        {
            GameSceneUIManager.Instance.HideButtons();

            Pan.Instance.PanFadeOut();
            WordRegion.Instance.PlayFinishCellAnim();
        });

        if (GlobalVariables.GameType == Constants.NormalGame)
        {
            // This must run before DisplayInterstitialAd, which reads the incremented
            // CurrentLevel.
            ProcessNormalGameComplete();
            DisplayInterstitialAd();
            // DisplayFireworks repeats every 0.8 s from 1.4 s on, until CancelInvoke in NextLevel
            // stops it.
            InvokeRepeating("DisplayFireworks", 1.4f, 0.8f);

            Timer.Schedule(this, 1.4f, delegate () {
                DialogManager.Instance.ShowDialog("GameWinDlg");
            });
        }
        else
        {
            Timer.Schedule(this, 1.4f, delegate() {
                DialogManager.Instance.ShowDialog("DailyWinDlg");
            });

            // Records the day of the month of today's challenge, then persists it.
            UserData.Instance.GetService().MonthlyProgress.Add(DateTime.Today.Day);
            UserData.Instance.Save();
        }
    }

    /// <summary>
    /// Advances CurrentLevel and raises the highest reached Level and Chapter on a new level. It
    /// also sets Wintype to Chapter or Level for the win dialog, then saves.
    /// </summary>
    void ProcessNormalGameComplete()
    {
        Debug.Log("current level " + UserData.Instance.GetService().CurrentLevel);

        Umeng.GA.FinishLevel(UserData.Instance.GetService().CurrentLevel.ToString());

        firstTimePass = false;

        // Level is the furthest level reached and CurrentLevel the one just played, so equality
        // means the frontier level was cleared, not a replay.
        if (UserData.Instance.GetService().Level == UserData.Instance.GetService().CurrentLevel)
        {
            firstTimePass = true;
        }

        UserData.Instance.GetService().CurrentLevel++;

        Debug.Log("next level " + UserData.Instance.GetService().CurrentLevel);

        Debug.Log("chapter " + UserData.Instance.GetService().Chapter);

        // Both values are read before Chapter can be bumped below, so they refer to the chapter
        // held when the level was finished.
        int levelInChapter = LevelManager.Instance.GetChapterLevel(UserData.Instance.GetService().Chapter);
        int numLevelsOfChapter = GameConfig.GetLevelsNum(UserData.Instance.GetService().Chapter - 1);

        // This holds only on a first pass. With Level 5 and CurrentLevel 5 to 6, 6 > 5 and Level
        // becomes 6. Replaying level 3 gives 4, which leaves Level unchanged.
        if (UserData.Instance.GetService().CurrentLevel > UserData.Instance.GetService().Level)
        {
            Debug.Log("set player level " + UserData.Instance.GetService().Level);

            // Reports the Level value from before the assignment below.
            Umeng.GA.SetUserLevel(UserData.Instance.GetService().Level);

            UserData.Instance.GetService().Level = UserData.Instance.GetService().CurrentLevel;

            if ((FacebookUtilities.Instance != null) && FacebookUtilities.Instance.CheckFacebookLogin())
            {
                FacebookUtilities.Instance.SubmitCurrentLevel() ;
            }

            if (FriendListDlg.Instance != null)
            {
                FriendListDlg.Instance.UpdateMyLevel();
            }

            Debug.Log("Save progress to server...");

            int newChapter = LevelManager.Instance.GetChapter(UserData.Instance.GetService().Level);
            // The chapter only moves forward and never past TotalChapter.
            if ((newChapter > UserData.Instance.GetService().Chapter) && (newChapter <= GameConfig.TotalChapter))
            {
                Debug.Log("new chapter " + newChapter);
                UserData.Instance.GetService().Chapter = newChapter;
                UserData.Instance.GetService().CurrentChapter = newChapter;
            }
        }

        // A chapter win needs the finished level to be the chapter's last and a first-time pass;
        // every other case counts as a level win.
        if ((levelInChapter == numLevelsOfChapter) && firstTimePass)
        {
            GlobalVariables.Wintype = "Chapter";
        }
        else
        {
            GlobalVariables.Wintype = "Level";
        }

        UserData.Instance.Save();
    }

    /// <summary>
    /// Spawns one firework, with a sound, under the word region's canvas at a random offset around
    /// the chapter theme text.
    /// </summary>
    public void DisplayFireworks()
    {
        AudioManager.Instance.PlayAudioEffect("firework_explode_effect");
        var firework = GameObject.Instantiate(fireworks);
        // Passing false keeps the prefab's local position, rotation and scale instead of
        // preserving its world transform under the canvas.
        firework.transform.SetParent(WordRegion.Instance.canvas.transform, false);
        float confPosX;
        float confPosY;
        float confPosZ;
        confPosX = GameSceneUIManager.Instance.chapterThemeText.transform.position.x + UnityEngine.Random.Range(-3f, 3f);
        confPosY = GameSceneUIManager.Instance.chapterThemeText.transform.position.y + UnityEngine.Random.Range(0.6f, -1.6f);
        confPosZ = GameSceneUIManager.Instance.chapterThemeText.transform.position.z;
        firework.transform.position = new Vector3(confPosX, confPosY, confPosZ);
        fireworksList.Add(firework);
    }

    public void NextLevel()
    {
        Debug.Log("load next level " + UserData.Instance.GetService().Level);

        // CurrentLevel was already advanced on completion, so exceeding TotalLevel means the final
        // level was just finished.
        if ((UserData.Instance.GetService().CurrentLevel) > GameConfig.TotalLevel)
        {
            PassCurrentGame();
        }
        else
        {
            Instance.tapToContinyeEnabled = false;

            GameObject transition = GameObject.FindGameObjectWithTag("Transition");
            // The 0.6 s delay below lets the fade-out cover the screen before the level content is
            // swapped.
            transition.gameObject.GetComponent<Transition>().PlayFadeOutAnim();

            Timer.Schedule(this, 0.6f, delegate() {

                DialogManager.Instance.CloseAllDialogs();
                LoadLevel(UserData.Instance.GetService().CurrentLevel);
                // ShowRateDlg also runs from LoadLevel's timer; the RateDisplayed flag keeps the
                // prompt from appearing twice.
                ShowRateDlg();
                transition.gameObject.GetComponent<Transition>().PlayFadeInAnim();
            });

            if (GlobalVariables.BannerActive) {
                GameSceneUIManager.Instance.AdjustUIForBannerAd();
            }

            Timer.Schedule(this, 1.2f, delegate ()
            {
                // Touch comes back at 1.2 s, after the fade-in started at 0.6 s.
                Instance.touchEnabled = true;
            });
        }

        // This runs on both branches, so fireworks are cleared even when the game ends.
        foreach(var fireWorks in fireworksList)
        {
            GameObject.Destroy(fireWorks);
        }
        CancelInvoke();
        UserData.Instance.Save();
    }

    /// <summary>
    /// Restarts play at level 1 while keeping Level and Chapter at their maximum and marking every
    /// level passed, so unlocked progress stays.
    /// </summary>
    public void PassCurrentGame()
    {
        UserData.Instance.GetService().CurrentLevel = 1;
        UserData.Instance.GetService().HasSavedProgress = false;
        UserData.Instance.GetService().Level = GameConfig.TotalLevel;
        UserData.Instance.GetService().Chapter = GameConfig.TotalChapter;
        UserData.Instance.GetService().CurrentChapter = 1;
        UserData.Instance.GetService().AllLevelPassed = true;
        UserData.Instance.Save();

        DialogManager.Instance.ShowDialog("MoreComingDlg");
    }

    /// <summary>
    /// Decides whether the rate prompt is due for level lv. Players at level 10 or below are never
    /// prompted.
    /// </summary>
    public bool IsShowRate(int lv)
    {
        if (UserData.Instance.GetService().Level <= 10)
        {
            return false;
        }

        // This is the first prompt, on the frontier level 11. RateLevel is set when the prompt is
        // shown, so it will not fire again there.
        if ((UserData.Instance.GetService().Level == 11) && (UserData.Instance.GetService().CurrentLevel == 11) && (UserData.Instance.GetService().RateLevel != 11))
        {
            GlobalVariables.RateOrMailTutorial = true;
            return true;
        }

        // DateTime ticks are 100-nanosecond units, so dividing by TicksToSeconds gives seconds
        // since the last prompt.
        long totalElapsedSecs = (DateTime.Now.Ticks - UserData.Instance.GetService().RateTimeStamp) / Constants.TicksToSeconds;
        // Later prompts need a chapter's first level, more than ThreeDaySecs since the last
        // prompt, and a level different from the last prompted one.
        if ((GameConfig.CheckIfFirstLevelOfChapter(lv) == true) && (totalElapsedSecs > Constants.ThreeDaySecs) && (UserData.Instance.GetService().RateLevel != lv))
        {
            return true;
        }

        return false;
    }

    public void LoadLevel(int lv)
    {
        Debug.Log("LoadLevel " + lv + "/" + GameConfig.TotalLevel);

        // Levels beyond TotalLevel take the end-of-game path instead of reading level data.
        if (GameConfig.TotalLevel < lv)
        {
            Instance.PassCurrentGame();
            return ;
        }

        GlobalVariables.Wintype = "Level";
        Instance.tapToContinyeEnabled = false;
        // The previous level's letters and cells are cleared before the new data is loaded into
        // them.
        Pan.Instance.Clear();
        WordRegion.Instance.Clear();

        GameSceneUIManager.Instance.SetLevel(lv);

        this.levelData = LevelManager.Instance.ReadLevelData(lv);
        Pan.Instance.Load(this.levelData);
        GameSceneUIManager.Instance.ShowButtons();
        GameSceneUIManager.Instance.ToggleAllBtnClickEvents(true);

        Pan.Instance.PanFadeIn();
        WordRegion.Instance.Load(this.levelData);

        wordsLength.Clear();
        for (int i = 1; i < this.levelData.Answers.Length; i++)
        {
            if (wordsLength.Contains(this.levelData.Answers[i].Length) == false)
            {
                wordsLength.Add(this.levelData.Answers[i].Length);
            }
        }

        GameSceneUIManager.Instance.ShowRewardVideoBtn();

        // The super sale offer appears when its first-time flag is set or the coin count is 160 or
        // less.
        if (UserData.Instance.GetService().FirstTimeSuperSaleShown || (UserData.Instance.GetService().Coin <= 160))
        {
            GameSceneUIManager.Instance.ShowSuperSale();
        }

        Debug.Log("###########user level " + UserData.Instance.GetService().Level);
        Debug.Log("#######user current level " + UserData.Instance.GetService().CurrentLevel);
        Debug.Log("#######first extra word triggered " + UserData.Instance.GetService().FirstExtraWordTriggered.ToString());

        // Extra words are collected only on the frontier level at or after the unlock level;
        // replays of earlier levels set collectExtraword false.
        if (((UserData.Instance.GetService().Level >= GameConfig.StartLevels[GameConfig.ExtraWordShowLevel])) && (UserData.Instance.GetService().Level == UserData.Instance.GetService().CurrentLevel))
        {
            if (UserData.Instance.GetService().FirstExtraWordTriggered == true)
            {
                GameSceneUIManager.Instance.prizeBtn.SetActive(true);
                int extrawordLevel = UserData.Instance.GetService().ExtraWordLevel;

                // The prize animation plays once the words found reach the requirement of the
                // current extra-word tier; otherwise the glow is hidden.
                if (UserData.Instance.GetService().LevelExtraWordFound >= ExtraWordConfig.GetRequiredWord(extrawordLevel))
                {
                    GameSceneUIManager.Instance.DisplayPrizeAnim();
                }
                else
                {
                    GameSceneUIManager.Instance.availableLight.SetActive(false);
                }
            } else
            {
                GameSceneUIManager.Instance.prizeBtn.SetActive(false);
                GameSceneUIManager.Instance.availableLight.SetActive(false);
            }

            collectExtraword = true;
        }
        else
        {
            GameSceneUIManager.Instance.prizeBtn.SetActive(false);
            GameSceneUIManager.Instance.availableLight.SetActive(false);
            collectExtraword = false;
        }

        ShowTutorial(lv);

        // After 0.3 s the rate prompt, reward-video tutorial and spin dialog are checked in this
        // order.
        Timer.Schedule(this, 0.3f, delegate()
        {
            ShowRateDlg();
            ShowRewardVideoTute();
            ShowSpinDlg();
        });

        Umeng.GA.StartLevel(UserData.Instance.GetService().CurrentLevel.ToString());
    }

    void ShowRateDlg()
    {
        if (GlobalVariables.RateDisplayed == false && IsShowRate(UserData.Instance.GetService().CurrentLevel))
        {
            // Touch stays off during the 0.68 s wait so play cannot continue under the dialog that
            // is about to open.
            Instance.touchEnabled = false;
            GlobalVariables.RateDisplayed = true;
            UserData.Instance.GetService().IOS_DisplayVersionUpdateRate = false;
            // The timestamp and level feed IsShowRate's three-day wait and its same-level check.
            UserData.Instance.GetService().RateTimeStamp = DateTime.Now.Ticks;
            UserData.Instance.GetService().RateLevel = UserData.Instance.GetService().Level;
            UserData.Instance.Save();

            Timer.Schedule(this, 0.68f, delegate() {
                DialogManager.Instance.ShowDialog("HavingFunDlg");
                Instance.touchEnabled = true;
            });
        }
    }

    void ShowRewardVideoTute()
    {
        // The tutorial shows once. It needs the reward-video start level, a level other than the
        // super sale start level, an unfinished tutorial and a loaded video.
        if ((UserData.Instance.GetService().Level >= GameConfig.StartLevels[GameConfig.RewardVideoStartLevel]) && (UserData.Instance.GetService().Level != GameConfig.StartLevels[GameConfig.SuperSaleStartLevel]) && (UserData.Instance.GetService().RewardVideoTutorialFinished == false) && (ElbeLorAdManager.Instance.IsRewardVideoLoaded()))
        {
            Instantiate(Resources.Load<GameObject>("Prefabs/UI/Tutorials/TutorialRewardVideo"));
            UserData.Instance.GetService().RewardVideoTutorialFinished = true;
        }
    }

    void ShowSpinDlg()
    {
        // The spin dialog opens only on the level right after the spin threshold level, and only
        // if the player has never spun and has not seen it.
        if ((UserData.Instance.GetService().CurrentLevel == GameConfig.StartLevels[GameConfig.MinimumLevelOfSpin] + 1) && (UserData.Instance.GetService().SpinnerTutorialDisplayed == false) && (UserData.Instance.GetService().Spinned == false))
        {
            UserData.Instance.GetService().SpinnerTutorialDisplayed = true;
            DialogManager.Instance.ShowDialog("DailySpinDlg");
        }
    }

    void ShowTutorial(int lv)
    {
        if (TutorialManager.Instance != null)
        {
            TutorialManager.Instance.AddTutorial();
        }

        // Levels 1, 3 and 6 show a tutorial after 0.8 s; every other level resets the word region
        // right away.
        if (((lv == 1) || (lv == 3) || (lv == 6)) && (TutorialManager.Instance != null))
        {
            Timer.Schedule(this, 0.8f, delegate ()
            {
                TutorialManager.Instance.ShowTutorial();
            });
        }
        else
        {
            WordRegion.Instance.ResetWordRegion();
        }

    }

    public void LoadDailyChallenge()
    {
        string todayFileName = Functions.Instance.GetChallengeLevelFileName();

        Instance.tapToContinyeEnabled = false;
        Pan.Instance.Clear();
        WordRegion.Instance.Clear();
        // The daily puzzle is read from the file named for today, not from a level number.
        this.levelData = LevelManager.Instance.ReadDailyData(todayFileName);

        for (int i = 1; i < this.levelData.Answers.Length; i++)
        {
            if (wordsLength.Contains(this.levelData.Answers[i].Length) == false)
            {
                wordsLength.Add(this.levelData.Answers[i].Length);
            }
        }

        // This counts every entry of Answers, including index 0, which the length loops skip.
        GlobalVariables.TotalAnswersInLevel = this.levelData.Answers.Length;
        Pan.Instance.Load(this.levelData);
        Pan.Instance.PanFadeIn();
        WordRegion.Instance.Load(this.levelData);

        GameSceneUIManager.Instance.ShowButtons();
        GameSceneUIManager.Instance.ToggleAllBtnClickEvents(true);

        for (int i = 1; i < this.levelData.Answers.Length; i++)
        {
            if (wordsLength.Contains(this.levelData.Answers[i].Length) == false)
            {
                wordsLength.Add(this.levelData.Answers[i].Length);
            }
        }
        GameSceneUIManager.Instance.ShowRewardVideoBtn();

        // Unlike normal levels, there is no frontier-level check here; reaching the unlock level
        // is enough to collect extra words.
        if ((UserData.Instance.GetService().Level >= GameConfig.StartLevels[GameConfig.ExtraWordShowLevel]))
        {
            if (UserData.Instance.GetService().FirstExtraWordTriggered == true)
            {
                GameSceneUIManager.Instance.prizeBtn.SetActive(true);
                int extrawordLevel = UserData.Instance.GetService().ExtraWordLevel;

                if (UserData.Instance.GetService().LevelExtraWordFound >= ExtraWordConfig.GetRequiredWord(extrawordLevel))
                {
                    GameSceneUIManager.Instance.DisplayPrizeAnim();
                }
                else
                {
                    GameSceneUIManager.Instance.availableLight.SetActive(false);
                }
            }
            else
            {
                GameSceneUIManager.Instance.prizeBtn.SetActive(false);
                GameSceneUIManager.Instance.availableLight.SetActive(false);
            }

            collectExtraword = true;
        }
        else
        {
            GameSceneUIManager.Instance.prizeBtn.SetActive(false);
            GameSceneUIManager.Instance.availableLight.SetActive(false);
            collectExtraword = false;
        }

        // Replaces the chapter theme header with a fixed daily-challenge title.
        GameSceneUIManager.Instance.chapterThemeText.text = "Daily Challenge";
    }
}
