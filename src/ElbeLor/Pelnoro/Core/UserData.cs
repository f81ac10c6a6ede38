 /*
  * Holds the player's whole save state as one serializable object and persists it. Load reads
  * GameData.dat from the persistent data folder, decrypts it, deserializes it through a type
  * allowlist, replaces collections that came back null and advances progress when new levels
  * exist; when no file exists it builds defaults and writes them instead. Save always rewrites the
  * encrypted file and, when a Facebook login is active, first sends the same object to the server.
  * Other code reaches the live object through the lazily created singleton's GetService, and
  * userData stays null until Load, SetUserData or RecoverDataFromServer assigns it.
  */
 using UnityEngine;
using ElbeLor.GameEngine.Libs.DataStore;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace ElbeLor.Pelnoro.Core
{
    /// <summary>
    /// Every public field is serialized as a whole by BinaryFormatter, which matches fields by
    /// name, so renaming or retyping a field changes what existing save files map onto.
    /// </summary>
    [Serializable]
    public class UserDataStruct
    {
        public int Level;// min level in each chapter.
        public int CurrentLevel; //current chapter min level
        public int Chapter;
        public int CurrentChapter;


        public int Coin;
        public List<string> FilledWords;
        /// <summary>
        /// FoundExtraWords, both word maps, HintCount and the Daily lists, maps and DailyHintCount
        /// are not set by the constructor, so they start null in fresh data.
        /// </summary>
        public List<string> FoundExtraWords;
        public bool[] HintWordMap;
        public bool[] FillWordMap;
        public bool HasSavedProgress;
        public int ProgressLevel;
        public Dictionary<string, int> HintCount;
        public int ExtraWordLevel;
        public int ExtraWordRewardedLevel;
        public bool FirstTimeLogin;
        public string FacebookID;
        public bool RecoveredData;

        public List<string> SentFriends;

        /// <summary>
        /// LastLoginTime holds DateTime ticks for a day's midnight, while LastLoginMonth, although
        /// it is a long, holds a month number from 1 to 12.
        /// </summary>
        public long LastLoginTime;
        public long LastQuitTime;
        public long LastLoginMonth;

        public int LevelExtraWordFound;
        public int TotalExtraWordFound;
        public int CurrentHit;
        
        public bool FirstExtraWordTriggered;

        public bool RemoveAdPurchased;
        public bool FreshManSalePurchased;
        public bool GoogleAuthentication;

        public bool SoundEnabled;
        public bool MusicEnabled;

        public long RateTimeStamp;
        public int RateLevel;

        public bool AllLevelPassed;

        public bool NotificationEnabled;
        public bool Spinned;

        public long HintDiscountInitTime;
        public int HintDiscountTime;
        public int HintDiscountAmount;
        public int HintDiscountDuration;

        public int RewardVideoWatchCount;

        public int SuperSaleType;
        public long SaleStartTimeStamp;
        public long SaleCDStartTimeStamp;

        public bool UpdateDlgDisplayed;
        public int FoundNewVersion;

        public bool SpinnerTutorialDisplayed;

        public int HintUsedCount;
        public int MoneySpend;

        public int TutorialProgress;

        public bool ChapterTutorialFinished;
        public bool FirstTimeSuperSaleShown;
        public bool RecallRewardReceived;

        public bool RewardVideoTutorialFinished;

        public int LastEnterLevel;

        //daily Mode
        public List<string> DailyFilledWords;
        public List<string> DailyFoundExtraWords;
        public bool[] DailyHintWordMap;
        public bool[] DailyFillWordMap;
        public bool DailyHasSavedProgress;
        public Dictionary<string, int> DailyHintCount;
        /// <summary>
        /// DailyBonusClaimed has four slots; Load recreates it with four slots when a save comes
        /// back without it.
        /// </summary>
        public bool[] DailyBonusClaimed;
        public bool IfDailyTutorialCompleted;
        public bool IfPlayedDailyToday;
        public bool IfFirstDailyGameCompleted;
        public bool IfDailyUITutorialCompleted;
        public bool IfDailyCompleted;
        public string CurrentButterflyWord;
        public int  CurrentButterflyWordIndex;
        public int ButterflyNum;
        public int BeanNum;

        public List<int> MonthlyProgress;

        public int StartVersion;
        public int PreviousVersion;

        public bool IOS_DisplayVersionUpdateRate;
        public bool IOS_CurrentVersionRated;

        //Achievements
        public List<string> FinishedAchievements;
        public bool AchievementTutorial;
        public bool GetUpdatedUsersAchievement;

        public int WordsFound;
        public int HintUsed;
        public int CoinWordsFound;
        public int ExtraWordsFound;
        public int ConsecutiveLogin;
        public int GiftsSent;
        public int FriendsInvited;

        /// <summary>
        /// Defaults for a brand-new player; Load also uses them when no save file exists.
        /// </summary>
        public UserDataStruct()
        {
            Level = 1;
            CurrentLevel = 1;
            Chapter = 1;
            CurrentChapter = 1;
            // Starting coins come from the Prices table at the StartCoin index, so Prices must
            // have an entry there or building the first save throws.
            Coin = Conf.GameConfig.Prices[Conf.GameConfig.StartCoin];
            HasSavedProgress = false;
            ProgressLevel = 0;
            ExtraWordLevel = 0;

            LevelExtraWordFound = 0;
            TotalExtraWordFound = 0;

            // ExtraWordRewardedLevel starts at -1, one below ExtraWordLevel's starting 0, and
            // RateTimeStamp and RateLevel also use -1 as their unset value.
            ExtraWordRewardedLevel = -1;
            FirstExtraWordTriggered = false;

            RemoveAdPurchased = false;
            GoogleAuthentication = true;

            FirstTimeLogin = false;
            FacebookID = string.Empty;
            RecoveredData = false;

            SentFriends = new List<string>();

            // DateTime.Today.Ticks is local midnight, so the stored value is the same however late
            // in the day the data is created.
            LastLoginTime = System.DateTime.Today.Ticks;

            LastLoginMonth = System.DateTime.Today.Month;

            SoundEnabled = true;
            MusicEnabled = true;
			
			RateTimeStamp = -1;
            RateLevel = -1;

            AllLevelPassed = false;

            NotificationEnabled = true;

            RewardVideoWatchCount = 0;

            FreshManSalePurchased = false;
            SuperSaleType = 0;

            UpdateDlgDisplayed = false;
            FoundNewVersion = 0;

            SpinnerTutorialDisplayed = false;

            HintUsedCount = 0;
            MoneySpend = 0;

            TutorialProgress = 0;

            ChapterTutorialFinished = false;

            FirstTimeSuperSaleShown = true;

            IOS_DisplayVersionUpdateRate = false;
            IOS_CurrentVersionRated = false;

            RewardVideoTutorialFinished = false;

            LastEnterLevel = 0;

            //Daily Mode
            FilledWords = new List<string>();
            IfPlayedDailyToday = false;
            IfDailyCompleted = false;
            IfDailyTutorialCompleted = false;
            IfFirstDailyGameCompleted = false;
            IfDailyUITutorialCompleted = false;

            CurrentButterflyWord = string.Empty;
            CurrentButterflyWordIndex = 0;
            ButterflyNum = 0;

            DailyHasSavedProgress = false;
            DailyBonusClaimed = new bool[4];

            MonthlyProgress = new List<int>();

            //Achievements
            FinishedAchievements = new List<string>();

            AchievementTutorial = false;
            GetUpdatedUsersAchievement = false;


            WordsFound = 0;
            HintUsed = 0;
            CoinWordsFound = 0;
            ExtraWordsFound = 0;
            // ConsecutiveLogin starts at 1, so the first day already counts toward the streak.
            ConsecutiveLogin = 1;
            GiftsSent = 0;
            FriendsInvited = 0;

            PreviousVersion = 0;
            StartVersion = 0;
        }
    }

    public class UserData
    {

        #region member variables
        /// <summary>
        /// Unity's persistent data folder survives app restarts and updates, so the save stays
        /// across sessions.
        /// </summary>
        string dataFilePath = Application.persistentDataPath + "/GameData.dat";
        private UserDataStruct userData;
        private UserDataStruct cloudData;
        /// <summary>
        /// These shared instances are used only by Save; Load builds its own pair so it can attach
        /// the type binder.
        /// </summary>
        DesEncryption desEncrypt = new DesEncryption();
        IFormatter formatter = new BinaryFormatter();

        private static UserData instance = null;
        /// <summary>
        /// The instance is created on first access and is a plain object, not a Unity component, so
        /// it can exist before any scene loads.
        /// </summary>
        public static UserData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UserData();
                }
                return instance;
            }
        }

        public bool dataLoaded = false;

        #endregion
        #region client funcs

        /// <summary>
        /// Returns the live object, not a copy: callers edit it in place and must call Save for the
        /// change to reach disk.
        /// </summary>
        public UserDataStruct GetService()
        {
            return userData;
        }

        /// <summary>
        /// Replaces the in-memory data only; nothing is written until Save runs.
        /// </summary>
        public void SetUserData(UserDataStruct userData)
        {
            this.userData = userData;
        }


        /// <summary>
        /// The order matters here. The file is decrypted before it is deserialized, null
        /// collections are replaced before anything reads them, and the new-level check runs on
        /// both branches, so dataLoaded turns true only once the data is ready.
        /// </summary>
        public void Load()
        {
            Debug.Log("load data");

            DesEncryption desEncrypt = new DesEncryption();
            IFormatter formatter = new BinaryFormatter();
            // The binder rejects every type except the save struct and plain generic collections,
            // so Deserialize throws instead of building an unexpected object.
            formatter.Binder = new UserDataBinder();
            Debug.Log("dataFilePath  " + dataFilePath);
            if (File.Exists(dataFilePath))
            {
                Debug.Log("User Data Exists");
                // An existing file marks a returning player.
                GlobalVariables.FirstEnter = false;
                byte[] data = File.ReadAllBytes(dataFilePath);
                byte[] decrypt = desEncrypt.Decrypt(data);
                MemoryStream stream = new MemoryStream(decrypt);
                userData = (UserDataStruct)formatter.Deserialize(stream);
                // Collections that come back null are replaced with empty ones, so later code can
                // add to them directly.
                if (userData.SentFriends == null)
                {
                    userData.SentFriends = new List<string>();
                }

                if (userData.SentFriends == null)
                {
                    userData.SentFriends = new List<string>();
                }

                if (userData.FinishedAchievements == null)
                {
                    userData.FinishedAchievements = new List<string>();
                }

                if (userData.MonthlyProgress == null)
                {
                    userData.MonthlyProgress = new List<int>();
                }

                // A tick count of zero means the time was never set, and zero ticks is midnight at
                // the start of year 1; the value is reset to today's midnight.
                if (userData.LastLoginTime.ToString() == "0")
                {
                    userData.LastLoginTime = DateTime.Today.Ticks;
                    Debug.Log(userData.LastLoginTime);
                }

                if (userData.DailyBonusClaimed == null)
                {
                    userData.DailyBonusClaimed = new bool[4];
                }

                Debug.Log("Has Progress " + userData.HasSavedProgress.ToString());
                Debug.Log("Progress Level" + userData.ProgressLevel.ToString());
            }
            else
            {
                Debug.Log("User Data Not Exists");
                Umeng.GA.SetUserLevel(1);
                // A missing file means a new player: fresh defaults are built and written at once,
                // so the next launch takes the file branch.
                userData = new UserDataStruct();
                GlobalVariables.FirstEnter = true;
                Save();
            }
            Debug.Log("remove ad purchased " + userData.RemoveAdPurchased.ToString());

            //修复通过旧关卡解锁后再进游戏新关卡资料错乱
            if (userData.AllLevelPassed && userData.Level < Conf.GameConfig.TotalLevel)
            {
                // Example: with Level 200, AllLevelPassed true and TotalLevel now 240, Level and
                // CurrentLevel become 201 and Chapter and CurrentChapter each rise by one. The
                // flag is then cleared and saved, so this step runs only once.
                Debug.Log("has new levels");
                userData.Level++;
                userData.CurrentLevel++;
                userData.Chapter++;
                userData.CurrentChapter++;
                userData.AllLevelPassed = false;
                Save();
            }

            dataLoaded = true;
        }

        /// <summary>
        /// The server copy is sent first when a Facebook login is active; after that, the encrypted
        /// local file is rewritten on every call, logged in or not.
        /// </summary>
        public void Save()
        {
            Debug.Log("Save Data");
            if (FacebookUtilities.Instance != null && FacebookUtilities.Instance.CheckFacebookLogin())
            {
                Debug.Log("Save Data to Server.");
                FacebookUtilities.Instance.SaveAllData(userData);
            }

            MemoryStream stream = new MemoryStream();
            // The class-level formatter has no binder, which only matters when reading. The
            // serialized bytes are encrypted together and fully replace the previous file.
            formatter.Serialize(stream, userData);
            byte[] encrypt = desEncrypt.Encrypt(stream.ToArray());
            File.WriteAllBytes(dataFilePath, encrypt);
            Debug.Log("Encrypted: " + encrypt.Length);
        }

        /// <summary>
        /// Sends the current data to the server only; the local file is left as it was.
        /// </summary>
        public void SaveToServer()
        {
            if (FacebookUtilities.Instance != null && FacebookUtilities.Instance.CheckFacebookLogin())
            {
                FacebookUtilities.Instance.SaveAllData(userData);
            }
        }

        /// <summary>
        /// Adopts the server object as the live data without writing it to disk. Its
        /// FinishedAchievements list is replaced with a fresh copy, and the List copy constructor
        /// throws if that list is null.
        /// </summary>
        public void RecoverDataFromServer(UserDataStruct userData)
        {
            this.userData = userData;
            this.userData.FinishedAchievements = new List<string>(userData.FinishedAchievements);
        }

        private void CheckCompatibility(UserDataStruct userData)
        {
            UserDataStruct newData = new UserDataStruct();

            FieldInfo[] targetData = newData.GetType().GetFields();
            FieldInfo[] currentData = userData.GetType().GetFields();

            foreach (FieldInfo t in targetData)
            {
                foreach (FieldInfo c in currentData)
                {
                    if (t.Name == c.Name)
                    {
                        t.SetValue(c.Name, c.GetValue(c.Name));
                    }
                }
            }
        }

        #endregion

        // Only the save data type and generic collections of plain values from the core library may be read back.
        private class UserDataBinder : SerializationBinder
        {
            /// <summary>
            /// Accepts UserDataStruct by exact full name whatever the assembly name, and otherwise
            /// only mscorlib names under System.Collections.Generic whose resolved type passes
            /// IsPlainGenericCollection. Any other name throws, which aborts Load.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(UserDataStruct).FullName)
                {
                    return typeof(UserDataStruct);
                }

                if (assemblyName != null && assemblyName.StartsWith("mscorlib")
                    && typeName != null && typeName.StartsWith("System.Collections.Generic."))
                {
                    // throwOnError is false, so a name that cannot be resolved yields null and
                    // falls through to the exception below.
                    Type type = Type.GetType(typeName + ", " + assemblyName, false);
                    if (type != null && IsPlainGenericCollection(type))
                    {
                        return type;
                    }
                }

                throw new SerializationException("Unexpected type in user data: " + typeName);
            }

            /// <summary>
            /// Arrays are judged by their element type, so KeyValuePair&lt;string,int&gt;[] passes.
            /// A type passes only if it is generic, lives in System.Collections.Generic in the same
            /// assembly as List&lt;&gt;, and every type argument is a primitive or string:
            /// Dictionary&lt;string,int&gt; passes, List&lt;object&gt; fails.
            /// </summary>
            private static bool IsPlainGenericCollection(Type type)
            {
                if (type.IsArray)
                {
                    return IsPlainGenericCollection(type.GetElementType());
                }

                if (!type.IsGenericType || type.Namespace != "System.Collections.Generic"
                    || type.Assembly != typeof(List<>).Assembly)
                {
                    return false;
                }

                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!argument.IsPrimitive && argument != typeof(string))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
