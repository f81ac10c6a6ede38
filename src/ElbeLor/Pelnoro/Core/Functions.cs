/*
 * Provides one scene-wide singleton of coroutine-driven UI and session helpers, plus two static
 * utilities. Functions sets itself as Instance in Awake, so callers must not use Instance before
 * that object has awoken. Each animation method starts a coroutine on this behaviour and returns
 * at once. The coroutine then steps once per fixed update until its target is reached, and can
 * destroy the animated object at the end. CheckLoginTime compares the current time against the
 * stored last login, resets daily and monthly fields in the user data through
 * ClearDailyChallengeData, and saves. MathTool picks a weighted random key, and Timer runs a
 * callback after a delay on a caller-supplied behaviour.
 */
using ElbeLor.Pelnoro.Core.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core
{
    public class Functions : MonoBehaviour
    {
        /// <summary>
        /// Holds the most recently awoken Functions; it stays null until then, and a later
        /// instance's Awake replaces it.
        /// </summary>
        private static Functions instance;

        public static Functions Instance
        {
            get
            {
                return instance;
            }
        }

        void Awake()
        {
            instance = this;
        }

        void Start()
        {

        }

        public void AnimateNum(int currentNum, int increment, Text text)
        {
            StartCoroutine(NumAnimation(currentNum, increment, text));
        }

        /// <summary>
        /// Counts the label up to currentNum + increment, one step per fixed update, so the speed
        /// follows the physics step rate. Increments of 20 or more step by increment / 20,
        /// truncated: 0 + 50 steps by 2 and reaches 50 after 25 updates. Smaller increments step by
        /// 1. The final write sets the exact target even when the last step passes it: 0 + 45 steps
        /// by 2 to 46, then 45 is shown. A zero or negative increment skips the loop and only
        /// writes the target.
        /// </summary>
        IEnumerator NumAnimation(int currentNum, int increment, Text text)
        {
            int doneNum = currentNum + increment;
            while (currentNum < doneNum)
            {
                if (increment >= 20)
                {
                    currentNum += (int)((increment) * 1.0f / 20);
                }
                else
                {
                    currentNum++;
                }
                text.text = currentNum.ToString();
                yield return new WaitForFixedUpdate();
            }
            currentNum = doneNum;
            text.text = currentNum.ToString();
        }

        public void GetPictureFromUrl(Image img, string url)
        {
            StartCoroutine(GetTextureByUrl(img, url));
        }

        /// <summary>
        /// Downloads the url as a texture and wraps the whole texture in a sprite pivoted at its
        /// centre, then puts it on img. A failed download leaves img as it is; the request is
        /// disposed either way.
        /// </summary>
        IEnumerator GetTextureByUrl(Image img, string url)
        {
            UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
            yield return www.Send();
            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D texture = DownloadHandlerTexture.GetContent(www);
                Sprite pic = Sprite.Create(texture, new Rect(Vector2.zero, new Vector2(texture.width, texture.height)), new Vector2(0.5f, 0.5f));
                img.sprite = pic;
            }
            www.Dispose();
        }

        /// <summary>
        /// With TestSpin the current UTC instant is used, so each later call normally counts as a
        /// new day. Otherwise today's local midnight is used, so every call within one local day
        /// compares equal to the stored value and changes nothing.
        /// </summary>
        public void CheckLoginTime()
        {
            long currentTime;
            if (TestConfig.Instance.TestSpin)
            {
                currentTime = DateTime.UtcNow.Ticks;
            }
            else
            {
                currentTime = DateTime.Today.Ticks;
            }

            // A stored time later than the current one resets only the daily challenge fields;
            // LastLoginTime is left as it is and nothing is saved.
            if (currentTime < UserData.Instance.GetService().LastLoginTime)
            {
                ClearDailyChallengeData();
            }

            // A new day resets challenge data, sent friends, the spin flag, the reward video count
            // and the update-dialog flag, and advances consecutive-login progress by 1. Only then
            // are the new time stored and the user data saved.
            if (currentTime > UserData.Instance.GetService().LastLoginTime)
            {
                ClearDailyChallengeData();
                UserData.Instance.GetService().SentFriends.Clear();
                UserData.Instance.GetService().Spinned = false;
                UserData.Instance.GetService().RewardVideoWatchCount = 0;
                UserData.Instance.GetService().UpdateDlgDisplayed = false;
                AchievementManager.Instance.AchievementProgressForward(Constants.TypeConsecutiveLogin, 1);
                UserData.Instance.GetService().LastLoginTime = currentTime;
                UserData.Instance.Save();
            }
        }

        /// <summary>
        /// The monthly reset compares only the month number 1 to 12, not the year. When the month
        /// changes, it clears monthly progress, BeanNum and every daily bonus claim, and stores the
        /// new month.
        /// </summary>
        void ClearDailyChallengeData()
        {
            int currentMonth = DateTime.Today.Month;
            if (currentMonth != UserData.Instance.GetService().LastLoginMonth)
            {
                //clear monthly data
                UserData.Instance.GetService().MonthlyProgress.Clear();
                UserData.Instance.GetService().BeanNum = 0;
                UserData.Instance.GetService().LastLoginMonth = currentMonth;
                for (int i = 0; i < UserData.Instance.GetService().DailyBonusClaimed.Length; i++)
                {
                    UserData.Instance.GetService().DailyBonusClaimed[i] = false;
                }
            }
            // The daily fields below are reset on every call, whether or not the month changed.
            UserData.Instance.GetService().IfPlayedDailyToday = false;
            UserData.Instance.GetService().DailyHasSavedProgress = false;
            UserData.Instance.GetService().ButterflyNum = 0;
            UserData.Instance.GetService().IfDailyCompleted = false;
            UserData.Instance.GetService().CurrentButterflyWord = string.Empty;
            UserData.Instance.GetService().CurrentButterflyWordIndex = 0;
        }

        /// <summary>
        /// iTween RotateBy takes amounts in full turns, so this spins one full negative turn about
        /// z every time seconds, at a linear rate, repeating without end.
        /// </summary>
        public void LoopRotate(GameObject go, float time)
        {
            Hashtable ht = new Hashtable();
            ht.Add("z", -1);
            ht.Add("time", time);
            ht.Add("easeType", iTween.EaseType.linear);
            ht.Add("loopType", "loop");
            iTween.RotateBy(go, ht);
        }

        public string EscapeUrl(string str)
        {
            return WWW.EscapeURL(str).Replace("+", "%20");
        }

        public string GetCurrentTimeZone()
        {
            return System.TimeZone.CurrentTimeZone.StandardName;
        }

        /// <summary>
        /// Builds a mailto link with the subject and body URL-escaped separately, so that line
        /// breaks and symbols survive. The body starts with blank lines for the user's text,
        /// followed by the game version, OS, device model, time zone, screen resolution and system
        /// language. The time zone is the standard name, so it does not show daylight saving.
        /// EscapeUrl turns a space into %20, since mail clients keep a "+" literally.
        /// </summary>
        public void SendMail()
        {
            string email = Constants.ContactUsEmail;
            string subject = Instance.EscapeUrl("Wordsdom 2 Feedback");
            string body = "My suggestion is: \n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n" +
                     "Please don’t delete the important info below!\n" +
                    "Game Version: " + Application.version +
                    "\nSystem Info: " + SystemInfo.operatingSystem +
                    "\nDevice Info: " + SystemInfo.deviceModel +
                    "\nTimezone: " + GetCurrentTimeZone() +
                    "\nScreen Resolution: " + Screen.currentResolution +
                    "\nSystem Language: " + Application.systemLanguage;

            body = Instance.EscapeUrl(body);
            Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
            Debug.Log(GetCurrentTimeZone());
        }

        public void UmengAnalysis(string eventName)
        {
            Umeng.Analytics.Event(eventName);
        }

        /// <summary>
        /// Picks the coin icon by active scene name. Any scene other than MainScene or DailyScene
        /// falls through to GameSceneUIManager, whose Instance must then exist.
        /// </summary>
        public GameObject GetCurrentCoinImage()
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainScene")
            {
                return MainSceneUIManager.Instance.coinImage.gameObject;
            }
            else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "DailyScene")
            {
                return DailySceneUIManager.Instance.coinImg.gameObject;
            }
            else
            {
                return GameSceneUIManager.Instance.topCoinImg.gameObject;
            }
        }

        /// <summary>
        /// Uses the same scene dispatch as GetCurrentCoinImage but returns the coin count label.
        /// </summary>
        public GameObject GetCurrentCoinLabel()
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainScene")
            {
                return MainSceneUIManager.Instance.coin.gameObject;
            }
            else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "DailyScene")
            {
                return DailySceneUIManager.Instance.coinLabel.gameObject;
            }
            else
            {
                return GameSceneUIManager.Instance.coinLabel.gameObject;
            }
        }

        public string GetCurrentSceneName()
        {
            return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        }


        /// <summary>
        /// Builds year, month and day from the local date, with month and day padded to two digits:
        /// month 3 and day 15 give the year followed by 0315.
        /// </summary>
        public string GetChallengeLevelFileName()
        {
            string fileName = string.Empty;
            DateTime now = DateTime.Today;
            fileName = now.Year + string.Empty;
            if (now.Month < 10)
            {
                fileName += "0" + now.Month;
            }
            else
            {
                fileName += now.Month;
            }

            if (now.Day < 10)
            {
                fileName += "0" + now.Day;
            }
            else
            {
                fileName += now.Day;
            }
            return fileName;
        }

        /// <summary>
        /// Shows a three-letter English month abbreviation and the unpadded day of the local date:
        /// month 9, day 7 shows Sep and 7.
        /// </summary>
        public void GetCalenderTextUpdate(Text month, Text day)
        {
            DateTime now = DateTime.Today;
            if (now.Month == 1)
            {
                month.text = "Jan";
            }
            else if (now.Month == 2)
            {
                month.text = "Feb";
            }
            else if (now.Month == 3)
            {
                month.text = "Mar";
            }
            else if (now.Month == 4)
            {
                month.text = "Apr";
            }
            else if (now.Month == 5)
            {
                month.text = "May";
            }
            else if (now.Month == 6)
            {
                month.text = "Jun";
            }
            else if (now.Month == 7)
            {
                month.text = "Jul";
            }
            else if (now.Month == 8)
            {
                month.text = "Aug";
            }
            else if (now.Month == 9)
            {
                month.text = "Sep";
            }
            else if (now.Month == 10)
            {
                month.text = "Oct";
            }
            else if (now.Month == 11)
            {
                month.text = "Nov";
            }
            else if (now.Month == 12)
            {
                month.text = "Dec";
            }
            day.text = now.Day.ToString();
        }

        /// <summary>
        /// Returns null when the parsed JSON root is not an object, such as an array or a bare
        /// value.
        /// </summary>
        public Dictionary<string, object> GetJsonDeserializedData(string data)
        {
            return Facebook.MiniJSON.Json.Deserialize(data) as Dictionary<string, object>;
        }

        /// <summary>
        /// Does nothing unless the object has a Canvas. A Canvas is set to render against the main
        /// camera with the given sorting layer and order.
        /// </summary>
        public void UpdateCamera(GameObject gameObject, string sortingLayer = "UI", int sortingOrder = 10)
        {
            Canvas canvas = gameObject.GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.worldCamera = Camera.main;
                canvas.sortingLayerName = sortingLayer;
                canvas.sortingOrder = sortingOrder;
            }
        }

        /// <summary>
        /// velocity is the fraction of the fade done per second, so 2 finishes half a second after
        /// the delay. type chooses whether an Image or a Text colour is animated. If that component
        /// is missing, no fade runs, but ifDestroy still applies after the delay.
        /// </summary>
        public void FadeTo(GameObject go, Color fromColor, Color toColor, float velocity, float delay, bool ifDestroy = false, string type = "Image")
        {
            StartCoroutine(_FadeTo(go, fromColor, toColor, velocity, delay,ifDestroy, type));
        }

        /// <summary>
        /// Fades from transparent white to opaque white, so any existing RGB tint on the element is
        /// replaced by white.
        /// </summary>
        public void FadeIn(GameObject go, float velocity, float delay, bool ifDestroy = false, string type = "Image")
        {
            Debug.Log(go.name);
            Color fromColor = new Color(1, 1, 1, 0);
            Color toColor = new Color(1, 1, 1, 1);
            FadeTo(go, fromColor, toColor, velocity, delay, ifDestroy, type);
        }

        public void FadeOut(GameObject go, float velocity, float delay, bool ifDestroy = false, string type = "Image")
        {
            Color fromColor = new Color(1, 1, 1, 1);
            Color toColor = new Color(1, 1, 1, 0);
            FadeTo(go, fromColor, toColor, velocity, delay, ifDestroy, type);
        }

        /// <summary>
        /// The loop ends when alpha exactly equals the target alpha. Color.Lerp clamps t at 1, so
        /// once t passes 1 the target colour is written and the next check stops. A velocity of
        /// zero keeps t at 0. The null checks end the loop if the component is destroyed mid-fade.
        /// </summary>
        IEnumerator _FadeTo(GameObject go, Color fromColor, Color toColor, float velocity, float delay, bool ifDestroy, string type)
        {
            yield return new WaitForSeconds(delay);
            if (type == "Image" && go.GetComponent<Image>() != null)
            {
                Image img = go.GetComponent<Image>();
                float t = 0;
                while (img != null && img.color.a != toColor.a)
                {
                    img.color = Color.Lerp(fromColor, toColor, t);
                    t += velocity * Time.fixedDeltaTime;
                    yield return new WaitForFixedUpdate();
                }
            }
            else if (go.GetComponent<Text>() != null && type == "Text")
            {
                Text text = go.GetComponent<Text>();
                float t = 0;
                while (text != null && text.color.a != toColor.a)
                {
                    text.color = Color.Lerp(fromColor, toColor, t);
                    t += velocity * Time.fixedDeltaTime;
                    yield return new WaitForFixedUpdate();
                }
            }
            if (ifDestroy)
            {
                Destroy(go);
            }
        }

        public void SizeTo(GameObject go, Vector2 toSize, float velocity, float delay, bool ifDestroy = false)
        {
            StartCoroutine(_SizeTo(go, toSize, velocity, delay,ifDestroy));
        }

        /// <summary>
        /// The start size is read before the delay, so any resize during the delay is overwritten
        /// by a lerp from the earlier size. Vector2.Lerp clamps t, so with positive velocity the
        /// exact target is written and the distance check reaches zero.
        /// </summary>
        IEnumerator _SizeTo(GameObject go, Vector2 toSize, float velocity, float delay, bool ifDestroy)
        {
            RectTransform rect = go.GetComponent<RectTransform>();
            Vector2 fromSize = rect.sizeDelta;
            yield return new WaitForSeconds(delay);
            float t = 0;
            while (rect != null && Vector2.Distance(rect.sizeDelta, toSize) > 0)
            {
                rect.sizeDelta = Vector2.Lerp(fromSize, toSize, t);
                t += velocity * Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            if (ifDestroy)
            {
                Destroy(go);
            }
        }

        public void FillTo(GameObject go, float fillNum, float velocity, float delay, bool ifDestroy = false)
        {
            StartCoroutine(_FillTo(go, fillNum, velocity, delay, ifDestroy));
        }

        /// <summary>
        /// Unlike the size animation, the start fill is read after the delay. The loop stops within
        /// 0.0001 of the target, and Mathf.Lerp clamps t at 1, so with positive velocity fillNum
        /// itself is written.
        /// </summary>
        IEnumerator _FillTo(GameObject go, float fillNum, float velocity, float delay, bool ifDestroy)
        {
            yield return new WaitForSeconds(delay);
            Image img = go.GetComponent<Image>();
            float fromFill = img.fillAmount;
            float t = 0;
            while (img != null && Mathf.Abs(img.fillAmount - fillNum) >= 0.0001f)
            {
                img.fillAmount = Mathf.Lerp(fromFill, fillNum, t);
                t += velocity * Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            if(ifDestroy)
            {
                Destroy(go);
            }
        }

        /// <summary>
        /// After 0.6 seconds, destroys the current spin dialog, removes its entry from the dialog
        /// manager's instances and creates a new one under the manager. DailySpinDlg.Instance must
        /// still exist when the timer fires.
        /// </summary>
        public void RecreateDailySpinDlg()
        {
            Timer.Schedule(this, 0.6f, () =>
            {
                Destroy(DailySpinDlg.Instance.gameObject);
                DialogManager.Instance.dialogInstances.Remove("DailySpinDlg");
                DialogManager.Instance.CreateDialog(DialogManager.Instance.gameObject, "DailySpinDlg");
            });
        }
    }
}

public class MathTool
{

    /// <summary>
    /// Draws an integer from 1 to sum inclusive, then adds up weights in key order and returns the
    /// first key whose running total reaches the draw. With weights a=1 and b=3, the sum is 4: a
    /// draw of 1 gives a and draws of 2 to 4 give b, so b wins three times in four. A zero-weight
    /// key is never chosen. "None" comes back only when no running total reaches the draw, as with
    /// an empty dictionary.
    /// </summary>
    public static string GetRandomKeyFromWeightDict(Dictionary<string, int> dict)
    {
        int sum = 0;
        foreach (KeyValuePair<string, int> pair in dict)
        {
            sum += pair.Value;
        }

        int draw = UnityEngine.Random.Range(1, sum + 1);
        List<string> keys = new List<string>(dict.Keys);
        int runningTotal = 0;
        foreach (string key in keys)
        {
            runningTotal += dict[key];
            if (draw <= runningTotal)
            {
                return key;
            }
        }
        return "None";
    }

}

/// <summary>
/// Runs a task after a delay as a coroutine on the given behaviour. Unity stops that behaviour's
/// coroutines when it is disabled or destroyed, which drops pending tasks. The static field keeps
/// only the last behaviour passed in.
/// </summary>
public class Timer
{
    public delegate void Task();
    static MonoBehaviour behaviour;

    public static void Schedule(MonoBehaviour _behaviour, float delay, Task task)
    {
        behaviour = _behaviour;
        behaviour.StartCoroutine(DoTask(task, delay));
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so a timeScale of 0 holds the task until time runs again.
    /// </summary>
    static IEnumerator DoTask(Task task, float delay)
    {
        yield return new WaitForSeconds(delay);
        task.Invoke();
    }
}
