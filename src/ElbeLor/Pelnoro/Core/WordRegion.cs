/*
 * Builds and drives the answer grid of a word-swipe level: Load restores or resets progress from
 * UserData, creates one Word per answer with a Cell and WordLetter for each character, lays the
 * words out in one or two scaled columns and animates the cells in. CheckAnswer sorts a swiped
 * string into a new answer, a new extra word, a repeat or an invalid try, updating the combo, tips
 * and saved progress; a found answer starts per-cell reveal tweens whose callbacks count
 * currentPlayingAnime down to the cheer and to CheckGameComplete. ShowHint lights the next letter
 * of the least-hinted answer in normal games, and CheckAndFillWord turns a word whose letters are
 * all hinted into a found one. In daily challenge games a butterfly sits on an unfilled answer and
 * flies to the progress bar once that answer is found. The methods share filledWords,
 * foundExtraWords, hintCount and answerInfo, which Load must fill before any check or hint runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using Newtonsoft.Json;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core
{
    /// <summary>
    /// Reached by other scene code through the static Instance, which Awake overwrites, so the most
    /// recently awoken copy is the one returned.
    /// </summary>
    public class WordRegion : MonoBehaviour
    {
        #region External Variables
        public Camera camera;
        /// <summary>
        /// Receives the colour and fade calls that mark each swipe as wrong, existing, valid extra
        /// or correct answer.
        /// </summary>
        public TextPreview textPreview;
        /// <summary>
        /// Particle prefab spawned over each revealed letter and where a flying butterfly lands;
        /// the copies are destroyed on a timer.
        /// </summary>
        public GameObject wordStarEffect;
        /// <summary>
        /// Assigned only in Awake during a daily challenge; FlyToTop moves toward its position, and
        /// FlyToTop is reached through MoveButterfly, which CheckAnswer calls only in that mode.
        /// </summary>
        private GameObject progressBarFill;

        #endregion

        #region Internal Variables

        private int numWords; // 区域内包含的单词数量
        private int numCol; // 收集区域中每行最多容纳几个单词
        private int numRow; // 收集区域最多允许几行

        /// <summary>
        /// ShowCheer appends a digit from 1 to 5 to this resource path to choose the combo sprite.
        /// </summary>
        private const string CheerText = "Textures/GameScene/CheerWord"; // 顺利连击的表情

        private float cellSize;     // unit of cell is pixel
        private const float CellSizeOffset = 0.9f;
        private float startFirstColX;
        private bool hasLongLine = false;
        /// <summary>
        /// Persisted to UserData.CurrentHit after each check so a resumed level keeps the streak;
        /// reset to 0 by a repeated word, an invalid multi-letter word or level completion.
        /// </summary>
        private int currHit = 0;    // 连击次数
        /// <summary>
        /// Raised by each one-letter input and cleared by any longer input; at 3 a tip is shown and
        /// it restarts from 0.
        /// </summary>
        private int clickOnlyOneWord = 0;   //连续只点一个字母
        /// <summary>
        /// Counts inputs longer than one letter whose length matches no answer length; the third
        /// one highlights a random unfilled answer and the count restarts.
        /// </summary>
        private int wrongLength = 0;    // 长度没对，提示没对的次数

        /// <summary>
        /// Number of letter cells whose reveal tween is still running; raised once per cell while
        /// its Animating flag is off and lowered in CellAnimeCallback, where 1 triggers the cheer
        /// and 0 with every word found triggers completion.
        /// </summary>
        private int currentPlayingAnime = 0;
        /// <summary>
        /// Number of intro scale tweens not yet finished; StartCellAnimeEnd disables the input mask
        /// when it returns to 0.
        /// </summary>
        private int currInitCellAnime = 0;

        private const int LetterSpacing = -12;

        /// <summary>
        /// Recomputed by AlignWords for each layout branch and multiplied into the column
        /// transforms' scale.
        /// </summary>
        private float ScaleFactor = 1f;
        /// <summary>
        /// These base sizes and spacings are written back at the start of each AlignWords call,
        /// because the later steps multiply scale and divide spacing and would otherwise compound
        /// from one level to the next.
        /// </summary>
        private Vector2 OneRowLayoutOriSize = new Vector2(645f, 510f);
        private Vector2 DualRowSingleSize = new Vector2(560f, 510f);
        private float OneRowSpacing = 25f;
        private float DualRowSpacing = 30f;
        #endregion

        #region Prefabs and GameObjects
        /// <summary>
        /// OneRowLayout holds up to four answers in a single column; LeftLayout and RightLayout
        /// split five to eight answers into two columns.
        /// </summary>
        public RectTransform OneRowLayout, LeftLayout, RightLayout;
        /// <summary>
        /// CreateWords instantiates one WordPrefab per answer and one CellPrefab plus LetterPrefab
        /// per character; CreateStar also uses LetterPrefab for the star markers.
        /// </summary>
        public Word WordPrefab;
        public Cell CellPrefab;
        public WordLetter LetterPrefab;
        public GameObject canvas;
        #endregion

        #region Data to Update
        /// <summary>
        /// Set true when a cheer appears and back to false 0.8 seconds later.
        /// </summary>
        public bool cheerDisplaying = false;
        private int cellGap = 0; // cell之间的间隔
        private GameObject reward;
        private GameObject extraWordObject;

        /// <summary>
        /// Answers found in this level, in the order they were found; restored from saved progress
        /// and cleared by Clear.
        /// </summary>
        private List<string> filledWords = new List<string>();
        /// <summary>
        /// Extra words found in this level; ProcessFoundExtraWord adds to it and CheckGameComplete
        /// empties it together with its saved copy.
        /// </summary>
        private List<string> foundExtraWords = new List<string>();

        [SerializeField]
        public Word[] words;    // 保存根据关卡生成的card信息
        private LevelData levelData;
        public string currCheckWord; // 正在校验的单词

        /// <summary>
        /// Keyed by the full answer text; InitAnswerIndexs fills it after CreateWords, and
        /// CheckAnswer, ShowHint, GetRegion and the butterfly code look words up through it.
        /// </summary>
        private Dictionary<string, Word> answerInfo = new Dictionary<string, Word>(); // 根据单词长度保存单词信息，方便进行hint操作
        /// <summary>
        /// For each answer not yet filled, the number of leading letters already hinted; an
        /// answer's entry is removed once it is filled, so ShowHint never targets it again.
        /// </summary>
        private Dictionary<string, int> hintCount = new Dictionary<string, int>();
        /// <summary>
        /// Position of currButterflyWord in levelData.Answers, also the index into words used to
        /// place the butterfly.
        /// </summary>
        private int currButterflyWordIndex = 0;

        public string currButterflyWord = string.Empty;
        /// <summary>
        /// Butterfly words found in this daily game; restored from UserData.ButterflyNum and added
        /// to UserData.BeanNum at completion.
        /// </summary>
        public int beanNum = 0;
        #endregion

        public GameObject butterFly;

        private GameObject transition;

        /// <summary>
        /// Intro tween for cell (row i, column j) waits i*InRowIntervation + j*InColIntervation,
        /// for example 2*0.01 + 3*0.02 = 0.08 s; each half of a reveal lasts LetterScaleTime and
        /// letter k waits k*BgScaleDelay; the outro drops cells by OutDest world units over
        /// OutAcceler times their distance from the word's end.
        /// </summary>
        [Header("划词动效")]
        public float BgScaleIncreaseTime = 0.12f;
        public float BgScaleDecreaseTime = 0.4f;
        public float BgScaleDelay = 0.04f;
        public float LetterScaleTime = 0.24f;
        public float InTime = 0.5f;
        public float InRowIntervation = 0.01f;
        public float InColIntervation = 0.02f;
        public float OutDest = -4.8f;
        public float OutTime = 0.95f;
        public float OutAcceler = 0.14f;
        public float OutRowIntervation = 0.004f;
        public float OutColIntervation = 0.03f;

        #region Singleton

        private static WordRegion instance;
        public static WordRegion Instance
        {
            get
            {
                return instance;
            }
        }
        #endregion

        #region Functions

        /// <summary>
        /// Runs before Start, so Instance is available to other components' Start methods.
        /// </summary>
        void Awake()
        {
            instance = this;

            // In the level-check test configuration ShowHint repeats every 0.1 s after 1 s,
            // hinting letters until the level fills itself.
            if (TestConfig.Instance.CheckLevel)
            {
                InvokeRepeating("ShowHint", 1f, 0.1f);
            }

            if (GlobalVariables.GameType == Constants.DailyChallenge)
            {
                progressBarFill = GameSceneUIManager.Instance.dailyProgressBar;
            }
        }

        // Use this for initialization
        void Start()
        {
            // The mask stays on through the intro animation and is lifted in StartCellAnimeEnd
            // once every intro tween has finished.
            TransMaskDlg.Instance.Enable();

            if (GlobalVariables.GameType == Constants.DailyChallenge)
            {
                GameSceneUIManager.Instance.InitProgressBar();
            }
        }

        /// <summary>
        /// The order of steps matters: CheckProgress fills filledWords and hintCount that
        /// CreateWords reads, InitAnswerIndexs needs the words array, AlignWords reparents and
        /// scales those words, and PlayStartCellAnim runs last on the placed cells.
        /// </summary>
        public void Load(LevelData _levelData)
        {
            levelData = _levelData;
            // Combo and wrong streak start fresh here; CreateFromProgress and
            // CreateFromDailyProgress then restore currHit from saved data.
            currHit = 0;
            GlobalVariables.CurrWrongCombo = 0;
            OneRowLayout.localScale = new Vector3(1f, 1f, 1f);
            LeftLayout.localScale = new Vector3(1f, 1f, 1f);
            RightLayout.localScale = new Vector3(1f, 1f, 1f);
            

            //Initialize filled words and found extra words 
            CheckProgress();
            // 根据单词数量和字母个数调整单元格大小
            AdjustCellSize();
            // 初始化Words
            CreateWords();
            // Initialize AnswerIndexs
            InitAnswerIndexs();
            // 将所有Word拼合在一起
            AlignWords();
            PlayStartCellAnim();
        }

        void AdjustCellSize()
        {
        }

        // 根据关卡信息创建Word
        void CreateWords()
        {
            // One Word per answer, in the same order as levelData.Answers.
            words = new Word[levelData.Answers.Length];
            int length = levelData.Answers.Length;
            for (int i = 0; i < length; i++)
            {
                Word word = GameObject.Instantiate(WordPrefab);
                word.name = levelData.Answers[i];
                word.InitWord(word.name.Length);
                words[i] = word;
                // 根据字母数量调节Cell上下左右间距
                int count = levelData.Answers[i].Length;
                float spacing = word.LayoutGroup.spacing;
                Vector2 oriSize = word.Rect.sizeDelta;
                // Width is one cell per letter plus the gaps between them: four letters with a
                // 100-wide cell and spacing 10 give 4*100 + 3*10 = 430.
                Vector2 curSize = new Vector2(count * oriSize.x + (count - 1) * spacing, oriSize.y);
                word.Rect.sizeDelta = curSize;
                for (int j = 0; j < count; j++)
                {
                    Cell cell = GameObject.Instantiate(CellPrefab);
                    cell.transform.SetParent(word.transform, false);
                    word.Cells[j] = cell;
                    WordLetter letter = GameObject.Instantiate(LetterPrefab);
                    letter.name = word.name[j].ToString();
                    word.Letters[j] = letter;

                    letter.transform.SetParent(cell.transform, false);
                    // Each character needs a sprite named after it under Resources/Words.
                    letter.Img.sprite = Resources.Load<Sprite>("Words" + "/" + letter.name);
                    letter.Img.SetNativeSize();
                    // Cells start at zero scale so PlayStartCellAnim can grow them in.
                    cell.transform.localScale = Vector3.zero;
                }
                // A word restored as already found shows every letter at full scale and opacity.
                if (filledWords.Contains(word.name))
                {
                    word.Found = true;
                    for (int j = 0; j < word.name.Length; j++)
                    {
                        word.Letters[j].transform.localScale = new Vector3(1f, 1f, 1f);
                        word.Letters[j].GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                    }
                }
                // Hints reveal letters from the front, so the first hintNum letters are marked
                // hinted and drawn at 0.6 alpha; a missing entry leaves hintNum at 0.
                int hintNum = 0;
                if (hintCount.TryGetValue(word.name, out hintNum))
                {
                    for (int j = 0; j < hintNum; j++)
                    {
                        word.Hinted[j] = true;
                        word.Letters[j].transform.localScale = new Vector3(1f, 1f, 1f);
                        word.Letters[j].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.6f);
                    }
                }

                // 创建Coin文字
                if (UserData.Instance.GetService().CurrentLevel == UserData.Instance.GetService().Level
                    && i == length-1 && levelData.CoinWord == 1 && !word.Found)
                {
                    // Star markers go only on the last answer, only when the level being played
                    // equals UserData's Level, the level sets CoinWord to 1 and that word is not
                    // found yet.
                    CreateStar(word);
                }
            }
        }

        void AlignWords()
        {
            // Base sizes, spacings and unit scales are restored first so the multiplications below
            // start from the same values on every load.
            int length = levelData.Answers.Length;
            OneRowLayout.GetComponent<RectTransform>().sizeDelta = OneRowLayoutOriSize;
            LeftLayout.GetComponent<RectTransform>().sizeDelta = DualRowSingleSize;
            RightLayout.GetComponent<RectTransform>().sizeDelta = DualRowSingleSize;
            OneRowLayout.GetComponent<VerticalLayoutGroup>().spacing = OneRowSpacing;
            LeftLayout.GetComponent<VerticalLayoutGroup>().spacing = DualRowSpacing;
            RightLayout.GetComponent<VerticalLayoutGroup>().spacing = DualRowSpacing;
            LeftLayout.transform.localScale = new Vector3(1f, 1f, 1f);
            RightLayout.transform.localScale = new Vector3(1f, 1f, 1f);
            OneRowLayout.transform.localScale = new Vector3(1f, 1f, 1f);

            // Up to four answers use one column with ScaleFactor = 1.6 - 0.2*count (3 answers give
            // 1.0, 4 give 0.8); the last answer's length sets ext = 1.02 - 0.06*length.
            if (length <= 4)
            {
                ScaleFactor = -0.2f * words.Length + 1.6f;
                float ext = -0.06f * words[length - 1].name.Length + 1.02f;
               
                for (int i = 0; i < words.Length; i++)
                {
                    Debug.Log(OneRowLayout.transform.position);
                    Debug.Log(words[i]);
                    
                    words[i].transform.SetParent(OneRowLayout.transform, false);
                }
                // The column is as wide as the last answer's rect.
                float OneRowLayoutX = words[words.Length - 1].GetComponent<RectTransform>().sizeDelta.x;
                
                // For a last answer longer than four letters the column shrinks further and the
                // gap widens to compensate: 4 answers with a 5-letter last word give ext 0.72,
                // scale 0.8*0.72 = 0.576 and spacing 25/0.72 about 34.7.
                if (words[length - 1].name.Length > 4)
                {
                    VerticalLayoutGroup oriLayoutGroup = OneRowLayout.GetComponent<VerticalLayoutGroup>();
                    oriLayoutGroup.spacing /= ext;
                    OneRowLayout.transform.localScale *= (ScaleFactor * ext);
                }
                else
                {
                    OneRowLayout.transform.localScale *= ScaleFactor;
                }
                // Height uses the spacing after the adjustment above: each answer adds one word
                // height plus one gap.
                float OneRowLayoutY = words.Length * (words[0].GetComponent<RectTransform>().sizeDelta.y + OneRowLayout.GetComponent<VerticalLayoutGroup>().spacing);
                OneRowLayout.GetComponent<RectTransform>().sizeDelta = new Vector2(OneRowLayoutX, OneRowLayoutY);
            }
            else if (length == 5 || length == 6)
            {
                // Five or six answers go three left and the rest right; the scale comes from the
                // lengths of words[2] and the last word, so lengths 3 and 4 give 1.02 - 0.06*7 =
                // 0.60.
                ScaleFactor = -0.06f * (words[length - 1].name.Length + words[2].name.Length) + 1.02f;

                for (int i = 0; i < words.Length; i++)
                {
                    if (i < 3)
                    {
                        words[i].transform.SetParent(LeftLayout.transform, false);
                    }
                    else
                    {
                        words[i].transform.SetParent(RightLayout.transform, false);
                    }
                }
                float spacing = DualRowSpacing;
                // Dividing by the scale and multiplying by 1.5 makes the on-screen gap 1.5 times
                // DualRowSpacing: 30/0.6*1.5 = 75 local units, 45 after scaling.
                spacing = spacing / ScaleFactor * 1.5f;
                LeftLayout.GetComponent<VerticalLayoutGroup>().spacing = spacing;
                RightLayout.GetComponent<VerticalLayoutGroup>().spacing = spacing;

                // Each column is three word heights plus two gaps tall; the left width comes from
                // words[2] and the right from the last answer.
                float layoutGroupY = words[0].GetComponent<RectTransform>().sizeDelta.y * 3 + spacing * 2;
                Vector2 leftWordSize = words[2].GetComponent<RectTransform>().sizeDelta;
                Vector2 rightWordSize = words[length - 1].GetComponent<RectTransform>().sizeDelta;
                LeftLayout.GetComponent<RectTransform>().sizeDelta = new Vector2(leftWordSize.x, layoutGroupY);
                RightLayout.GetComponent<RectTransform>().sizeDelta = new Vector2(rightWordSize.x, layoutGroupY);

                LeftLayout.transform.localScale *= ScaleFactor;
                RightLayout.transform.localScale *= ScaleFactor;
            }
            else if (length == 7 || length == 8)
            {
                // Seven or eight answers go four left and the rest right, scaled from the lengths
                // of words[3] and the last answer.
                ScaleFactor = -0.06f * (words[length - 1].name.Length + words[3].name.Length) + 1.02f;

                for (int i = 0; i < words.Length; i++)
                {
                    if (i < 4)
                    {
                        words[i].transform.SetParent(LeftLayout.transform, false);
                    }
                    else
                    {
                        words[i].transform.SetParent(RightLayout.transform, false);
                    }
                }
                float spacing = DualRowSpacing;
                // Dividing by the scale keeps the on-screen gap at DualRowSpacing after the column
                // is scaled down.
                spacing /= ScaleFactor;
                LeftLayout.GetComponent<VerticalLayoutGroup>().spacing = spacing;
                RightLayout.GetComponent<VerticalLayoutGroup>().spacing = spacing;

                float layoutGroupY = words[0].GetComponent<RectTransform>().sizeDelta.y * 4 + spacing * 3;
                Vector2 leftWordSize = words[3].GetComponent<RectTransform>().sizeDelta;
                Vector2 rightWordSize = words[length - 1].GetComponent<RectTransform>().sizeDelta;
                LeftLayout.GetComponent<RectTransform>().sizeDelta = new Vector2(leftWordSize.x, layoutGroupY);
                RightLayout.GetComponent<RectTransform>().sizeDelta = new Vector2(rightWordSize.x, layoutGroupY);

                LeftLayout.transform.localScale *= ScaleFactor;
                RightLayout.transform.localScale *= ScaleFactor;
            }
            else
            {
                // With more than eight answers no layout branch runs and the words keep the parent
                // they were created with.
                Debug.Log("Unsupported level structure.");
            }
        }

        void PlayStartCellAnim()
        {
            // The counter is raised for every cell before any tween can finish, so
            // StartCellAnimeEnd reaches 0 only after the last one.
            for (int i = 0; i < words.Length; i++)
            {
                Debug.Log("i: " + (i));
                for (int j = 0; j < words[i].name.Length; j++)
                {
                    currInitCellAnime++;
                    // Rows start InRowIntervation apart and letters within a row InColIntervation
                    // apart, giving a diagonal sweep across the grid.
                    words[i].Cells[j].transform.DOScale(Vector3.one, InTime).SetDelay(i * InRowIntervation + j * InColIntervation).OnComplete(StartCellAnimeEnd);
                }
            }
        }

        /// <summary>
        /// Each intro tween calls this once; at 0 CheckGameComplete covers a resumed level whose
        /// answers were all found already, then input is unblocked.
        /// </summary>
        public void StartCellAnimeEnd()
        {
            currInitCellAnime--;
            if (currInitCellAnime == 0)
            {
                CheckGameComplete();
                TransMaskDlg.Instance.Disable();
            }
        }

        public void PlayFinishCellAnim()
        {
            // Runs from the last word backward; every word fades out over 0.4 s while its cells
            // slide down by OutDest.
            for (int i = words.Length - 1; i >= 0; i--)
            {
                Debug.Log("i: " + (i));
                for (int j = words[i].name.Length - 1; j >= 0; j--)
                {
                    var word = words[i];
                    word.CanvasGroup.DOFade(0f, 0.4f);
                    var position = word.Cells[j].transform.position;
                    // Letters nearer the end of a word move for a shorter time: in a 5-letter word
                    // the last letter takes 0.14 s and the first 0.70 s; the first cell to finish
                    // destroys the whole word.
                    word.Cells[j].transform.DOMove(new Vector3(position.x, position.y + OutDest),
                        OutAcceler*(words[i].name.Length-j)).SetEase(Ease.Linear).OnComplete(()=>
                        {
                            Destroy(word.gameObject);
                        });
                }
            }
        }

        // 计算本次关卡累积的得分，判断是否要获得奖励套装
        void CheckProgress()
        {

            // Normal games resume only when the saved progress belongs to the level now being
            // played; otherwise they start fresh.
            if (GlobalVariables.GameType == Constants.NormalGame)
            {
                if (UserData.Instance.GetService().HasSavedProgress && UserData.Instance.GetService().ProgressLevel == UserData.Instance.GetService().CurrentLevel)
                {
                    CreateFromProgress();
                }
                else
                {
                    CreateNew();
                }
            }
            else
            {
                // The first daily game of the day sets IfPlayedDailyToday and reports
                // "PlayDailyChalange" through Functions.Instance.UmengAnalysis.
                if (!UserData.Instance.GetService().IfPlayedDailyToday)
                {
                    Functions.Instance.UmengAnalysis("PlayDailyChalange");
                    UserData.Instance.GetService().IfPlayedDailyToday = true;
                }

                if (UserData.Instance.GetService().DailyHasSavedProgress)
                {
                    CreateFromDailyProgress();
                }
                else
                {
                    CreateNewDaily();
                }
            }
        }

        /// <summary>
        /// Copies saved progress into the local lists so later local edits do not change the saved
        /// lists directly.
        /// </summary>
        public void CreateFromProgress()
        {
            Debug.Log("CreateFromProgress");
            try
            {
                if (UserData.Instance.GetService().FilledWords != null)
                {
                    filledWords = new List<string>(UserData.Instance.GetService().FilledWords);
                }
                if (UserData.Instance.GetService().FoundExtraWords != null)
                {
                    foundExtraWords = new List<string>(UserData.Instance.GetService().FoundExtraWords);
                }

                // A non-empty saved hint table is copied as is; an empty one becomes a zero for
                // every answer; a null one leaves hintCount with whatever it held before.
                if (UserData.Instance.GetService().HintCount != null)
                {
                    if (UserData.Instance.GetService().HintCount.Count > 0)
                    {
                        hintCount = new Dictionary<string, int>(UserData.Instance.GetService().HintCount);
                        
                    }
                    else
                    {
                        hintCount.Clear();
                        foreach (string s in levelData.Answers)
                        {
                            hintCount.Add(s, 0);
                        }
                    }
                }

                UserData.Instance.GetService().ProgressLevel = UserData.Instance.GetService().CurrentLevel;
                currHit = UserData.Instance.GetService().CurrentHit;
                GlobalVariables.CurrWrongCombo = 0;
            }
            catch(Exception e)
            {
                Debug.Log("expection" + e);
                CreateNew();
            }
            
        }

        /// <summary>
        /// Rebuilds hint counts only for answers not yet filled, using 0 when the saved table has
        /// no entry for an answer.
        /// </summary>
        public void CreateFromDailyProgress()
        {
            Debug.Log("CreateFromDailyProgress");
            filledWords = new List<string>(UserData.Instance.GetService().DailyFilledWords);
            foundExtraWords = new List<string>(UserData.Instance.GetService().DailyFoundExtraWords);
            hintCount.Clear();
            foreach (string s in levelData.Answers)
            {
                if (!filledWords.Contains(s))
                {
                    int hintNum = 0;
                    UserData.Instance.GetService().DailyHintCount.TryGetValue(s, out hintNum);
                    hintCount.Add(s, hintNum);
                }
            }
            currHit = UserData.Instance.GetService().CurrentHit;
            beanNum = UserData.Instance.GetService().ButterflyNum;
            GlobalVariables.CurrWrongCombo = 0;
            // The butterfly is placed 0.1 s later because this runs inside CheckProgress, before
            // CreateWords has built the words it flies to.
            Invoke("RecoverButterfly", 0.1f);
        }

        /// <summary>
        /// Each answer starts with zero hints; a duplicate answer in the level makes the Add throw.
        /// </summary>
        public void CreateNew()
        {
            Debug.Log("CreateNew");
            hintCount.Clear();
            foreach (string s in levelData.Answers)
            {
                hintCount.Add(s, 0);
            }

            // Saved lists are replaced so SaveFillWord and SaveFoundExtraWords append to fresh
            // lists bound to this level through ProgressLevel; HasSavedProgress is set later by
            // those save methods.
            UserData.Instance.GetService().FilledWords = new List<string>();
            UserData.Instance.GetService().FoundExtraWords = new List<string>();
            UserData.Instance.GetService().HintCount = new Dictionary<string, int>();

            UserData.Instance.GetService().ProgressLevel = UserData.Instance.GetService().CurrentLevel;
        }

        public void CreateNewDaily()
        {
            Debug.Log("Create New Daily.");
            hintCount.Clear();
            foreach (string s in levelData.Answers)
            {
                hintCount.Add(s, 0);
            }

            UserData.Instance.GetService().DailyFilledWords = new List<string>();
            UserData.Instance.GetService().DailyFoundExtraWords = new List<string>();
            UserData.Instance.GetService().DailyHintCount = new Dictionary<string, int>();

            // Delayed for the same reason as in CreateFromDailyProgress: the words are created
            // after this returns.
            Invoke("InitButterFly", 0.1f);
        }

        /// <summary>
        /// Adds a star marker in each letter's cell that is not hinted and stores it in word.Coin;
        /// CheckAnswer and ShowHint pay out and remove these markers.
        /// </summary>
        private void CreateStar(Word word)
        {
            for (int i = 0; i < word.name.Length; i++)
            {
                if (!word.Hinted[i])
                {
                    WordLetter letter = Instantiate(LetterPrefab);
                    letter.transform.SetParent(word.Cells[i].transform);
                    Sprite sprite = Resources.Load<Sprite>("Textures/GameScene/CoinWordStar");
                    letter.Img.sprite = sprite;
                    letter.transform.localScale = new Vector3(1f, 1f, 1f);
                    word.Coin[i] = letter;
                }
            }
        }

        /// <summary>
        /// Maps each answer to the Word at the same index; Dictionary.Add throws if an answer
        /// appears twice.
        /// </summary>
        public void InitAnswerIndexs()
        {
            answerInfo.Clear();
            for (int i = 0; i < levelData.Answers.Length; i++)
            {
                answerInfo.Add(levelData.Answers[i], words[i]);
            }
        }

        /// <summary>
        /// Saves a copy of hintCount so later edits to the local table do not change what is
        /// stored, and marks that there is progress to resume.
        /// </summary>
        public void SaveHintCount()
        {
            if (GlobalVariables.GameType == Constants.NormalGame)
            {
                UserData.Instance.GetService().HintCount = new Dictionary<string, int>(hintCount);
                UserData.Instance.GetService().HasSavedProgress = true;
            }
            else
            {
                UserData.Instance.GetService().DailyHintCount = new Dictionary<string, int>(hintCount);
                UserData.Instance.GetService().DailyHasSavedProgress = true;
            }
        }

        /// <summary>
        /// Appends to the saved list that CreateNew, CreateNewDaily or the restored UserData
        /// provides.
        /// </summary>
        public void SaveFillWord(string word)
        {
            if (GlobalVariables.GameType == Constants.NormalGame)
            {
                UserData.Instance.GetService().FilledWords.Add(word);
                Debug.Log("SaveFillWord " + word + " now is " + UserData.Instance.GetService().FilledWords.Count);
                UserData.Instance.GetService().HasSavedProgress = true;
            }
            else
            {
                UserData.Instance.GetService().DailyFilledWords.Add(word);
                UserData.Instance.GetService().DailyHasSavedProgress = true;
            }
        }

        public void SaveFoundExtraWords(string word)
        {
            if (GlobalVariables.GameType == Constants.NormalGame)
            {
                UserData.Instance.GetService().FoundExtraWords.Add(word);
                UserData.Instance.GetService().HasSavedProgress = true;
                Debug.Log("SaveFoundExtraWords " + word + " now is " + UserData.Instance.GetService().FoundExtraWords.Count);
            }
            else
            {
                UserData.Instance.GetService().DailyFoundExtraWords.Add(word);
                UserData.Instance.GetService().DailyHasSavedProgress = true;
                Debug.Log("SaveFoundExtraWords " + word + " now is " + UserData.Instance.GetService().DailyFoundExtraWords.Count);
            }
        }

        /// <summary>
        /// Only the word objects and filledWords are cleared here; answerInfo and hintCount are
        /// rebuilt by the next Load.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < words.Length; i++)
            {
                Destroy(words[i].gameObject);
            }
            words = null;
            filledWords.Clear();
        }

        public void ProcessFoundExtraWord(string checkWord)
        {
            AudioManager.Instance.PlayAudioEffect("word_extra");
            foundExtraWords.Add(checkWord);
            SaveFoundExtraWords(checkWord);
        }

        /// <summary>
        /// extraLevel is read before any change, so both threshold checks below use the requirement
        /// of the level that was current on entry.
        /// </summary>
        public void ProcessFindExtraWordEnd()
        {

            UserData.Instance.GetService().LevelExtraWordFound++;
            Debug.Log("LevelExtraWordFound " + UserData.Instance.GetService().LevelExtraWordFound);
            int extraLevel = UserData.Instance.GetService().ExtraWordLevel;
            // When the threshold is met and the reward for the current extra-word level has
            // already been given, the player moves up one level.
            if (UserData.Instance.GetService().LevelExtraWordFound >= ExtraWordConfig.GetRequiredWord(extraLevel) 
                && UserData.Instance.GetService().ExtraWordRewardedLevel == UserData.Instance.GetService().ExtraWordLevel)
            {
                Debug.Log("Already get reward enter level " + UserData.Instance.GetService().ExtraWordLevel);
                UserData.Instance.GetService().ExtraWordLevel++;
            }
            Destroy(extraWordObject, 3f);

            if(!UserData.Instance.GetService().FirstExtraWordTriggered)
            {
                UserData.Instance.GetService().FirstExtraWordTriggered = true;
            }

            // Gives the prize button a 0.6 s punch of 0.16 in x and y.
            Hashtable animArgs = new Hashtable();
            animArgs.Add("amount", new Vector3(0.16f, 0.16f, 0));
            animArgs.Add("time", 0.6f);

            iTween.PunchScale(GameSceneUIManager.Instance.prizeBtn, animArgs);

            if (UserData.Instance.GetService().TutorialProgress == 6)
            {
                GameSceneUIManager.Instance.prizeBtn.SetActive(true);
            }

            // For example with a requirement of 5, the fifth extra word shows the prize animation
            // even if the level was advanced just above.
            if (UserData.Instance.GetService().LevelExtraWordFound >= ExtraWordConfig.GetRequiredWord(extraLevel))
            {
                Debug.Log("show reward available");
                AudioManager.Instance.PlayAudioEffect("extra_full");
                GameSceneUIManager.Instance.DisplayPrizeAnim();
            }
            else
            {
                GameSceneUIManager.Instance.availableLight.SetActive(false);
            }
        }

        // 检查点击选择的字母是否是答案，如果是，亮起答案字母并删除可能存在的hint标识
        public void CheckAnswer(string checkWord)
        {
            // Callers pass the swiped letters as one string; the branches below return early
            // except for a newly found answer, which falls through to the reveal at the end.
            Debug.Log("check answer for word " + checkWord);

            // Any input longer than one letter breaks the single-letter streak, even one that
            // later proves invalid.
            if (checkWord.Length > 1)
            {
                clickOnlyOneWord = 0;
            }

            // An empty swipe changes nothing else, not even the combo.
            if (checkWord == string.Empty)
            {
                return;
            }

            // 发现正确单词
            if (levelData.Answers.Contains(checkWord) && !filledWords.Contains(checkWord))
            {
                // Reached only for an answer that is not filled yet.
                Debug.Log(UserData.Instance.GetService().Level);
                Debug.Log(UserData.Instance.GetService().TutorialProgress);
                Debug.Log(checkWord);
                // 需要校验新手教程
                if (TutorialManager.Instance != null && Tutorial1.Instance != null)
                {
                    // On the first level at tutorial progress 0 only "UP" is accepted: "CUP" is
                    // shown as wrong and ignored, "UP" hides the tutorial and shows its second
                    // step after 0.6 s, and at progress 1 "CUP" finishes the tutorial.
                    if (UserData.Instance.GetService().Level <= 1 && UserData.Instance.GetService().TutorialProgress == 0 && checkWord == "CUP")
                    {
                        textPreview.SetWrongColor();
                        textPreview.FadeOut();
                        LineDrawer.instance.RestoreLetterScales("Error");
                        Debug.Log("Please follow the tutorial!");
                        return;
                    }
                    else if ((UserData.Instance.GetService().Level <= 1 && UserData.Instance.GetService().TutorialProgress == 0 && checkWord == "UP"))
                    {
                        Debug.Log("Show t1 step 2!");
                        Tutorial1.Instance.gameObject.SetActive(false);
                        Timer.Schedule(this, 0.6f, () => {
                            Tutorial1.Instance.gameObject.SetActive(true);
                            if (Tutorial1.Instance != null)
                            {
                                Tutorial1.Instance.ShowStepTwo();
                            }
                        });
                    }
                    else if ((UserData.Instance.GetService().Level <= 1 && UserData.Instance.GetService().TutorialProgress == 1 && checkWord == "CUP"))
                    {
                        TutorialManager.Instance.FinishTutorial();
                    }
                }

                // 需要校验摄食挑战的新手教程
                if (TutorialDailyGame.Instance != null)
                {
                    // While the daily tutorial is open, only the butterfly's word is accepted.
                    if (checkWord != currButterflyWord)
                    {
                        textPreview.SetWrongColor();
                        textPreview.FadeOut();
                        LineDrawer.instance.RestoreLetterScales("Error");
                        Debug.Log("Please follow the tutorial!");
                        return;
                    }
                    else
                    {
                        TutorialDailyGame.Instance.ShowStepTwo();
                    }
                }

                // 更新连击次数并播放音效

                Debug.Log("right");
                currHit++;
                GlobalVariables.CurrWrongCombo = 0;

                // The last answer in the level also counts toward the coin word achievement.
                AchievementManager.Instance.AchievementProgressForward(Constants.TypeWordFound, 1);
                //  成就系统 发现金币单词
                if (checkWord == levelData.Answers[levelData.Answers.Length - 1])
                {
                    AchievementManager.Instance.AchievementProgressForward(Constants.TypeCoinWordFound, 1);
                }
            }
            else
            {
                // 发现额外单词
                if(GameLogic.Instance.collectExtraword
                    && levelData.ExtraWords != null && levelData.ExtraWords.Contains(checkWord) 
                    && !foundExtraWords.Contains(checkWord))
                {
                    // Reached for a new extra word when extra-word collection is on and the level
                    // lists it; it raises the combo and returns without revealing anything.
                    Debug.Log("Find Extra Word");
                    LineDrawer.instance.RestoreLetterScales("Right"); 
                    currHit++;
                    GlobalVariables.CurrWrongCombo = 0;

                    AchievementManager.Instance.AchievementProgressForward(Constants.TypeExtraWordFound, 1);

                    // While tutorial 4 is current the word is kept in currCheckWord and the
                    // tutorial is shown instead of recording the word here.
                    if (TutorialManager.Instance == null || !TutorialManager.Instance.CheckCurrentTutorial(4))
                    {
                        textPreview.FadeOut();
                        ProcessFoundExtraWord(checkWord);
                        textPreview.SetValidColor();
                        textPreview.ShowExtraWordAnime();
                    }
                    else
                    {
                        currCheckWord = checkWord;
                        textPreview.SetValidColor();
                        TutorialManager.Instance.ShowTutorial();
                    }
                    UserData.Instance.GetService().CurrentHit = currHit;
                    return;
                }
                else
                {
                    // 已经发现当前字母
                    if (filledWords.Contains(checkWord) || foundExtraWords.Contains(checkWord))
                    {
                        // Repeating an answer or extra word breaks the combo, raises the wrong
                        // streak and shows which kind of repeat it was.
                        Debug.Log("already found this word");
                        AudioManager.Instance.PlayAudioEffect("word_already");
                        currHit = 0;
                        GlobalVariables.CurrWrongCombo++;

                        LineDrawer.instance.RestoreLetterScales("Exist");
                        textPreview.SetExistColor();
                        textPreview.FadeOut();
                        if (filledWords.Contains(checkWord))
                        {
                            Debug.Log("Found this word!");
                            TopCanvasManager.Instance.ShowTip(Constants.TipFoundWord);
                        }
                        else if (foundExtraWords.Contains(checkWord))
                        {
                            TopCanvasManager.Instance.ShowTip(Constants.TipFoundExtra);
                        }
                        UserData.Instance.GetService().CurrentHit = currHit;
                        return;
                    }
                }


                //invalid
                if (checkWord.Length > 1)
                {
                    // Only words longer than one letter count as wrong; a single-letter tap leaves
                    // the combo intact.
                    currHit = 0;
                    GlobalVariables.CurrWrongCombo++;
                    textPreview.SetWrongColor();
                    AudioManager.Instance.PlayAudioEffect("word_invalid");
                }
                // 修复拖拽到无法匹配单词的字母后进入预览状态的逻辑
                if (!filledWords.Contains(checkWord))
                {
                    LineDrawer.instance.RestoreLetterScales("Error");
                }
                if (checkWord.Length == 1)
                {
                    // Three single-letter taps in a row show the tip and restart the count.
                    clickOnlyOneWord++;
                    if (clickOnlyOneWord == 3)
                    {
                        TopCanvasManager.Instance.ShowTip(Constants.TipClickOnlyOne);
                        clickOnlyOneWord = 0;
                    }
                }
                // A length that matches no answer's length counts toward the tip region shown on
                // the third such try.
                if (!GameLogic.Instance.wordsLength.Contains(checkWord.Length) && checkWord.Length != 1)
                {
                    Debug.Log("You have to swipe the right letters");
                    wrongLength++;
                    if (wrongLength == 3)
                    {
                        ShowTipRegion();
                        wrongLength = 0;
                    }
                }
                textPreview.FadeOut();
                UserData.Instance.GetService().CurrentHit = currHit;

                return;
            }

            // First and second hits in a streak play the plain sound, the third onward the combo
            // sound.
            UserData.Instance.GetService().CurrentHit = currHit;
            if (currHit <= 2)
            {
                AudioManager.Instance.PlayAudioEffect("word_valid");
            }
            else
            {
                AudioManager.Instance.PlayAudioEffect("word_combo");
            }

            // 确认为正确单词，更新单词区域内容字母(不要隐去单词而使用隐去字母图片，方便回收字母进行复用)
            int coinNum = 0;
            // The found word is marked before CheckFillWords and before IsAllCellFilled below so
            // both see it as found.
            Word wordInfo = answerInfo[checkWord];
            wordInfo.Found = true;
            // Coin flights start from the star markers' positions, so this must run before the
            // loop destroys them.
            doRewardCoin(answerInfo[checkWord].GetComponent<Word>());
            for (int i = 0; i < checkWord.Length; i++)
            {
                if (wordInfo.Coin[i] != null)
                {
                    
                    // Each remaining star adds one letter-coin price, so three stars give three
                    // times that price.
                    coinNum += GameConfig.Prices[GameConfig.LetterCoin];
                    Destroy(wordInfo.Coin[i].gameObject);
                    wordInfo.Coin[i] = null;
                }

                // 在已收集列表中增加对应字母
                if (!wordInfo.Animating[i])
                {
                    // The Animating flag keeps a cell counted only once in currentPlayingAnime.
                    currentPlayingAnime++;
                    wordInfo.Animating[i] = true;
                }
                CellAnimeStart(wordInfo, i);
                
            }
            
            if (coinNum > 0)
            {
                int stars = 0;
                // stars is the number of stars collected, capped at 3: five stars give 3, two give
                // 2.
                if (coinNum / GameConfig.Prices[GameConfig.LetterCoin] >= 3)
                {
                    stars = 3;
                }
                else
                {
                    stars = coinNum / GameConfig.Prices[GameConfig.LetterCoin];
                }
               
            }
            LineDrawer.instance.RestoreLetterScales("Right");

            // Checks every answer for being fully hinted before this word joins filledWords; the
            // word just found passes the first test, but CheckAndFillWord acts only when every
            // letter is hinted.
            CheckFillWords();

            filledWords.Add(checkWord);
            SaveFillWord(checkWord);
            // Dropping the entry keeps ShowHint off this word; SaveHintCount then stores the
            // smaller table.
            hintCount.Remove(checkWord);
            SaveHintCount();
            textPreview.SetAnswerColor();
            textPreview.FadeOut();

            // In daily games the butterfly moves on if its word was the one just found.
            if (GlobalVariables.GameType == Constants.DailyChallenge)
            {
                MoveButterfly();
            }

            // Input stays blocked while the last reveal tweens finish; CellAnimeCallback then
            // calls CheckGameComplete.
            if (IsAllCellFilled())
            {
                TransMaskDlg.Instance.Enable();
            }

            Debug.Log("filledWords.Count " + filledWords.Count);
            Debug.Log("levelData.Answers.Length " + levelData.Answers.Length);
        }

        void CellAnimeStart(Word word, int i)
        {
            // First half of a reveal: the cell shrinks to zero with InBack easing, letter i
            // starting i*BgScaleDelay later (letter 3 waits 0.12 s with the default), then
            // CellAnimeEnd runs.
            word.Cells[i].transform.DOScale(Vector3.zero, LetterScaleTime).SetDelay(BgScaleDelay*i).SetEase(Ease.InBack).OnComplete(()=>CellAnimeEnd(word, i));
        }

        void CellAnimeEnd(Word word, int i)
        {
            // Full white replaces the 0.6 alpha a hint left, so a revealed letter looks the same
            // whether or not it was hinted.
            word.Letters[i].transform.localScale = Vector3.one;
            word.Letters[i].Img.color = Color.white;

            ShowWordFoundEffect(word.Letters[i].gameObject);
            word.Cells[i].transform.DOScale(Vector3.one, LetterScaleTime).SetEase(Ease.OutBack).OnComplete(()=>CellAnimeCallback(word, i));
        }

        void CellAnimeCallback(Word word, int i)
        {
            // The cheer fires when one cell is still animating: revealing three letters counts 3,
            // 2, 1 (cheer) and 0 (completion check).
            currentPlayingAnime--;
            word.Animating[i] = false;
            if (currentPlayingAnime == 1)
            {
                ShowCheer();
            }
            if (currentPlayingAnime == 0 && IsAllCellFilled())
            {
                Debug.Log("Check game complete.");
                CheckGameComplete();
            }
        }

        void ShowTipRegion()
        {
            // Places a box over each cell of one random unfilled answer, sized to the cell and
            // moved last among its siblings so it draws on top.
            string tipWord = FindRandomUnfilledWord();
            Word word = answerInfo[tipWord];
            for (int i = 0; i < tipWord.Length; i++)
            {
                GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Widgets/TipRegionBox"));
                obj.transform.SetParent(word.Cells[i].transform, false);
                Vector2 oriSize = word.Cells[i].GetComponent<RectTransform>().sizeDelta;
                obj.GetComponent<RectTransform>().sizeDelta = oriSize;
                obj.transform.SetAsLastSibling();
                Functions.Instance.FadeOut(obj, 5, 1, true, "Image");
            }
        }

        public void GetRegion(string wordStr, GameObject region)
        {
            // Fits region around an answer: same position, the column's scale, and the word's
            // width minus one spacing plus 16 by its height plus 14, so a 430 by 100 word with
            // spacing 10 gives 436 by 114.
            Word word = answerInfo[wordStr];
            region.transform.position = word.transform.position;
            region.transform.localScale = word.transform.parent.localScale;
            float spacing = word.LayoutGroup.spacing;
            Vector2 oriSize = word.Rect.sizeDelta;
            Vector2 newSize = new Vector2(oriSize.x - spacing + 16, oriSize.y + 14);
            region.GetComponent<RectTransform>().sizeDelta = newSize;
        }

        private bool IsAllCellFilled()
        {
            // Returns true for an empty array, and false as soon as one word is not found.
            for (int i = 0; i < words.Length; i++)
            {
                Word current = words[i].GetComponent<Word>();
                if (!current.Found)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// One coin flight from the cell at index to the coin counter image, carrying rewardNum and
        /// drawing coinNum coin sprites.
        /// </summary>
        private void doRewardCoin(int rewardNum, Word word, int index, int coinNum = 3)
        {
            TopCanvasManager.Instance.ShowRewardCoin(word.Cells[index].transform.position, 
                    Functions.Instance.GetCurrentCoinImage().transform.position, 0, rewardNum, coinNum);
        }

        private void doRewardCoin(Word word)
        {
            // One flight per star still present, each carrying the price of one letter coin.
            foreach (var letter in word.Coin)
            {
                if (letter != null)
                {
                    TopCanvasManager.Instance.ShowRewardCoin(letter.transform.position,
                    Functions.Instance.GetCurrentCoinImage().transform.position, 0, GameConfig.Prices[GameConfig.LetterCoin], 1);
                }
            }
        }

        #region Cheer
        public void ShowCheer()
        {
            Debug.Log("Current combo is: " + currHit);
            // 必须两连击并不再播放时触发
            if (currHit >= 2)
            {
                cheerDisplaying = true;
                GameObject cheerObj = (GameObject)Instantiate(Resources.Load("Prefabs/Game/Cheer"), TopCanvasManager.Instance.gameObject.transform);
                Image img = cheerObj.transform.Find("CheerWord").GetComponent<Image>();
                AudioManager.Instance.PlayAudioEffect("nice");
                if (currHit <= 6)
                {
                    Sprite sprite = Resources.Load<Sprite>(CheerText + (currHit - 1));
                    img.sprite = sprite;
                }
                else if (currHit > 6)
                {
                    Sprite sprite = Resources.Load<Sprite>(CheerText + "5");
                    img.sprite = sprite;
                }
                img.SetNativeSize();
                cheerObj.SetActive(true);

                Timer.Schedule(this, 0.8f, () =>
                {
                    cheerDisplaying = false;
                });
                // The cheer object lives 3 s, while cheerDisplaying clears after 0.8 s.
                Destroy(cheerObj, 3f);
            }
        }

        #endregion

        #region Complete和领取流程
        // 检查游戏是否完成的方法
        private void CheckGameComplete()
        {
            // StartCellAnimeEnd calls this on every load, so it returns early unless every answer
            // is found.
            if (!IsAllCellFilled())
            {
                return;
            }

            GameLogic.Instance.OnComplete();
            GameLogic.Instance.touchEnabled = false;

            // Extra words belong to one level, so both the local list and the saved list for the
            // current mode are emptied.
            foundExtraWords.Clear();
            if (GlobalVariables.GameType == Constants.NormalGame)
            {
                UserData.Instance.GetService().FoundExtraWords.Clear();
            }
            else
            {
                UserData.Instance.GetService().DailyFoundExtraWords.Clear();
            }
            currHit = 0;
            UserData.Instance.GetService().CurrentHit = 0;

            // Daily completion banks the butterfly count into BeanNum and records the day's game
            // as completed.
            if (GlobalVariables.GameType == Constants.DailyChallenge)
            {
                UserData.Instance.GetService().BeanNum += beanNum;
                UserData.Instance.GetService().IfDailyCompleted = true;

                if(!UserData.Instance.GetService().IfFirstDailyGameCompleted)
                {
                    UserData.Instance.GetService().IfFirstDailyGameCompleted = true;
                }
                Functions.Instance.UmengAnalysis("FinishDailyChalange");
            }
        }
        #endregion

        #region Hint的相关方法

        // 提示一个字母(类似触发Update)
        public void ShowHint()
        {
            

            Debug.Log("show hint hintCount " + hintCount.Count);
            Debug.Log("Current combo is: " + currHit);
            // Keys are copied because the loop below changes values in hintCount, which is not
            // allowed while enumerating it.
            List<string> hintKeys = new List<string>(hintCount.Keys);
            foreach (string s in hintKeys)
            {
                // Moves each count past letters already hinted: a count of 1 with hints on letters
                // 0 and 1 but not 2 becomes 2 and stops there.
                for (int i = hintCount[s]; i < s.Length; i++)
                {
                    Word word = answerInfo[s].GetComponent<Word>();
                    if (word.Hinted[i])
                    {
                        if (hintCount[s] < s.Length)
                        {
                            hintCount[s]++;
                        }

                    }
                    else
                    {
                        break;
                    }
                }
            }

            if (hintCount.Count > 0)
            {
                if (GlobalVariables.GameType == Constants.NormalGame)
                {
                    // Normal games hint the answer with the smallest count; that count is also the
                    // index of its next letter to light.
                    var sortDic = from objDic in hintCount orderby objDic.Value select objDic;
                    KeyValuePair<string, int> kvp = sortDic.First();
                    Debug.Log("Hint Word " + kvp.Key + " Hint Offset " + hintCount[kvp.Key]);
                    Word word = answerInfo[kvp.Key].GetComponent<Word>();
                    word.Hinted[kvp.Value] = true;
                    hintCount[kvp.Key]++;
                    Color old = word.Letters[kvp.Value].GetComponent<Image>().color;
                    old.a = 0.6f;
                    word.Letters[kvp.Value].GetComponent<Image>().color = old;
                    // Hinting a starred letter pays its coin and removes the star.
                    if (word.Coin[kvp.Value] != null)
                    {
                        doRewardCoin(GameConfig.Prices[GameConfig.LetterCoin], word, kvp.Value, 1);
                        Destroy(word.Coin[kvp.Value].gameObject);
                        word.Coin[kvp.Value] = null;
                    }
                    AudioManager.Instance.PlayAudioEffect("hint");
                    word.Letters[kvp.Value].transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
                }
                
                // In daily games no new letter is lit above, yet every answer is still checked for
                // being fully hinted and the table is saved.
                foreach (KeyValuePair<string, Word> kvp in answerInfo)
                {
                    CheckAndFillWord(kvp);
                }

                SaveHintCount();

                if (IsAllCellFilled())
                {
                    TransMaskDlg.Instance.Enable();
                }
            }
        }


        // 如果前面都已经被填充或者为印证，该方法会加亮最后一个字母
        public void CheckAndFillWord(KeyValuePair<string, Word> wordInfo)
        {
            // The word is auto-filled only when all its letters are hinted; the hint table is
            // saved by the caller, since ShowHint and CheckAnswer both call SaveHintCount
            // afterwards.
            bool allFilled = true;
            bool hintUsed = false;
            int length = wordInfo.Key.Length;

            Word wordRow = wordInfo.Value.GetComponent<Word>();
            for (int i = 0; i < length; i++)
            {
                if (!wordRow.Hinted[i])
                {
                    allFilled = false;
                }
                if (wordRow.Hinted[i])
                {
                    hintUsed = true;
                }
            }
            if (allFilled && hintUsed)
            {
                Debug.Log("word " + wordInfo.Key + " save hint fill word");
                // Stars on an auto-filled word are removed without paying coins, unlike a swiped
                // answer.
                wordRow.Found = true;

                for (int i = 0; i < length; i++)
                {
                    if (wordRow.Coin[i] != null)
                    {
                        Destroy(wordRow.Coin[i].gameObject);
                        wordRow.Coin[i] = null;
                    }
                    // Clearing the hint flags stops later calls from filling this word a second
                    // time.
                    wordRow.Hinted[i] = false;
                    if (!wordRow.Animating[i])
                    {
                        currentPlayingAnime++;
                        wordRow.Animating[i] = true;
                    }
                    CellAnimeStart(wordRow, i);
                }
                // An auto-filled word counts toward the combo, achievements and sound like a
                // swiped answer.
                currHit++;
                UserData.Instance.GetService().CurrentHit = currHit;
                AchievementManager.Instance.AchievementProgressForward(Constants.TypeWordFound, 1);
                if (wordInfo.Key == levelData.Answers[levelData.Answers.Length - 1])
                {
                    AchievementManager.Instance.AchievementProgressForward(Constants.TypeCoinWordFound, 1);
                }
                if (currHit <= 2)
                {
                    AudioManager.Instance.PlayAudioEffect("word_valid");
                }
                else
                {
                    AudioManager.Instance.PlayAudioEffect("word_combo");
                }
                
                filledWords.Add(wordInfo.Key);
                SaveFillWord(wordInfo.Key);
                hintCount.Remove(wordInfo.Key);
            }
        }


        #endregion

        #region 底部字母特效
        // 字母跃动和界面上字母的发光效果
        private void ShowWordFoundEffect(GameObject letter)
        {
            // The effect is placed at the letter's world position under the canvas, and takes the
            // scale of letter.parent.parent.parent, which is the layout column holding the word,
            // so it matches the scaled grid.
            GameObject effect = Instantiate(wordStarEffect, canvas.transform);
            // 注意坐标
            effect.transform.position = letter.transform.position;
            effect.transform.localScale = letter.transform.parent.parent.parent.localScale;
            Debug.Log("Letter scale is: " + Pan.Instance.letterScale.x + ", " + Pan.Instance.letterScale.y + ", " + Pan.Instance.letterScale.z);
            // Lives twice the particle system's duration.
            Destroy(effect, effect.GetComponent<ParticleSystem>().main.duration * 2);
        }

        #endregion

        // 检查所有单词是否已被提示填满
        private void CheckFillWords()
        {
            // A word passes when it is already found or all its letters are hinted;
            // CheckAndFillWord then decides.
            foreach (KeyValuePair<string, Word> kvp in answerInfo)
            {
                bool allChecked = true;
                for (int i = 0; i < kvp.Key.Length; i++)
                {
                    Word wordRow = kvp.Value.GetComponent<Word>();
                    if (!wordRow.Found && !wordRow.Hinted[i])
                    {
                        allChecked = false;
                    }
                }
                if (allChecked)
                {
                    CheckAndFillWord(kvp);
                }
            }
        }

        // 检查单词是否已被填充的方法
        private bool CheckIfWordFilled(string word)
        {
            // Reads the Found flag of the answer's Word, which both swiped and auto-filled answers
            // set.
            Word wordRow = answerInfo[word].GetComponent<Word>();
            if (wordRow.Found)
            {
                return true;
            }
            return false;
        }

        // 在未填充的单词中随机获取一个单词
        private string FindRandomUnfilledWord()
        {
            // Picks uniformly among answers not in filledWords; Random.Range with ints excludes
            // the upper bound.
            string word = string.Empty;
            List<string> notFilled = new List<string>();
            for (int i = 0; i < levelData.Answers.Length; i++)
            {
                string current = levelData.Answers[i];
                if (!filledWords.Contains(current))
                {
                    notFilled.Add(current);
                }
            }
            int random = UnityEngine.Random.Range(0, notFilled.Count);
            word = notFilled[random];
            Debug.Log("Random Word is: " + word);
            return word;
        }

        // 在未填充且被hint过的单词中随机获取一个单词
        private string FindRandomWordWithAnyBlockFilled()
        {
            // Returns string.Empty when no unfilled answer has any hinted letter.
            string word = string.Empty;
            List<string> notFilled = new List<string>();
            for (int i = 0; i < levelData.Answers.Length; i++)
            {
                string current = levelData.Answers[i];
                if (!filledWords.Contains(current))
                {
                    for (int j = 0; j < current.Length; j++)
                    {
                        Word wordRow = answerInfo[current].GetComponent<Word>();
                        if (wordRow.Hinted[j])
                        {
                            notFilled.Add(current);
                            break;
                        }
                    }
                }
            }
            if (notFilled.Count > 0)
            {
                int random = UnityEngine.Random.Range(0, notFilled.Count);
                word = notFilled[random];
                Debug.Log("Random Word is: " + word);
            }
            return word;
        }

        // The butterfly lands on a random unfilled answer; the first daily game shows its tutorial.
        public void InitButterFly()
        {
            // The tutorial created here makes TutorialDailyGame.Instance non-null, so CheckAnswer
            // then accepts only the butterfly's word.
            PutButterfly(FindRandomUnfilledWord());
            if (!UserData.Instance.GetService().IfDailyTutorialCompleted)
            {
                Instantiate(Resources.Load("Prefabs/UI/Tutorials/TutorialDailyGame"));
            }
        }

        private void RecoverButterfly()
        {
            // Uses the word saved by the last PutButterfly call.
            PutButterfly(UserData.Instance.GetService().CurrentButterflyWord);
        }

        private void PutButterfly(string word)
        {
            // Stores the word and its index locally and in UserData so RecoverButterfly can
            // restore them, then flies the butterfly over 0.5 s to that answer with its moving
            // animation on until arrival.
            Debug.Log("Butterfly on " + word);
            currButterflyWord = word;
            currButterflyWordIndex = Array.IndexOf(levelData.Answers, word);
            UserData.Instance.GetService().CurrentButterflyWord = word;
            UserData.Instance.GetService().CurrentButterflyWordIndex = currButterflyWordIndex;
            butterFly.SetActive(true);
            ButterflyMove();
            butterFly.transform.DOMove(words[currButterflyWordIndex].transform.position, 0.5f).OnComplete(ButterflyStop);
        }

        public void ResetWordRegion()
        {
        }

        // The butterfly's word found: it flies to the progress bar as a star and another lands on an unfilled answer.
        public void MoveButterfly()
        {
            // Called after each correct daily answer; nothing happens unless the butterfly's own
            // word is now found.
            if (!CheckIfWordFilled(currButterflyWord))
            {
                return;
            }
            FlyToTop();
            // beanNum rises at once, while UserData.ButterflyNum rises only when the flying copy
            // arrives.
            beanNum++;
            if (IsAllCellFilled())
            {
                butterFly.SetActive(false);
            }
            else
            {
                PutButterfly(FindRandomUnfilledWord());
            }
        }

        private void FlyToTop()
        {
            // A copy flies to the progress bar over 1 s, leaving the original to be moved or
            // hidden by MoveButterfly.
            GameObject flyingButterfly = Instantiate(butterFly, TopCanvasManager.Instance.transform);
            flyingButterfly.transform.position = butterFly.transform.position;
            flyingButterfly.transform.DOMove(progressBarFill.transform.position, 1f).OnComplete(() => DestroyFlyingButterfly(flyingButterfly));
        }

        private void DestroyFlyingButterfly(GameObject flyingButterfly)
        {
            // Counts the butterfly, raises ButterflyFlyComplete and shows a star effect just right
            // of where the copy landed for 4 s.
            UserData.Instance.GetService().ButterflyNum++;
            EventManager.Instance.TriggerEvent(Constants.ButterflyFlyComplete);
            GameObject starEffect = Instantiate(wordStarEffect, TopCanvasManager.Instance.transform);
            starEffect.transform.position = new Vector3(flyingButterfly.transform.position.x + 0.1f, flyingButterfly.transform.position.y);
            starEffect.transform.localScale = new Vector3(1f, 1f, 1f);
            Destroy(starEffect, 4);
            Destroy(flyingButterfly);
        }

        // 触发Butterfly动画
        void ButterflyMove()
        {
            // The Unity object test is false once the object is destroyed, so the animator is
            // touched only while the butterfly exists.
            if (butterFly.gameObject )
                butterFly.GetComponent<Animator>().SetBool("moving", true);
        }

        void ButterflyStop()
        {
            if (butterFly.gameObject)
                butterFly.GetComponent<Animator>().SetBool("moving", false);
        }
        #endregion
    }
}
