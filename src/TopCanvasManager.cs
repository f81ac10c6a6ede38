/*
 * Runs overlay effects on a singleton canvas: reward coins that scatter and then fly to a target,
 * crediting the balance when they land; tip banners that fade out; and copies of objects flown to
 * a point, which trigger extra-word handling when the last one lands. Coin flights chain DOTween
 * tweens through callbacks. ShowRewardCoin scatters each coin, StartCoinFly queues the main flight
 * using the shared coinIndex, and CoinFlyEnd destroys the coin and credits the reward for the coin
 * that carries it. ObjectMoveTo and ObjectFLyEnd share the flyingLetter counter. Instance is set
 * only in Awake, so it is null until Awake has run.
 */
using DG.Tweening;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TopCanvasManager : MonoBehaviour
{
    /// <summary>
    /// Stagger per coin: the Nth coin to reach StartCoinFly since the last ShowRewardCoin call
    /// waits coinDelay * N seconds before flying.
    /// </summary>
    [SerializeField]
    private float coinDelay = 0.15f;

    [SerializeField]
    private int coinIndex = 0;

    [SerializeField]
    public GameObject rewardCoin;
    public GameObject infoBanner;
    public GameObject touchMask;
    public GameObject starEffect;
    public Canvas canvas;

    public int flySpeed = 880;
    /// <summary>
    /// Copies launched by ObjectMoveTo that have not landed yet; ObjectFLyEnd acts when this count
    /// drops back to zero.
    /// </summary>
    public int flyingLetter = 0;

    private static TopCanvasManager instance;
    public static TopCanvasManager Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;

        // SetParent keeps the world position, which changes the local values, so scale and local
        // position are reset afterward to make placement the same under MyGame.
        this.gameObject.transform.SetParent(GameObject.Find("MyGame").transform);
        this.gameObject.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        this.gameObject.transform.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 1);

        touchMask.SetActive(false);
    }

    public void UpdateCamera()
    {
        // Reads Camera.main on every call, so calling this again after the main camera changes
        // rebinds the canvas to the new camera.
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        gameObject.GetComponent<Canvas>().sortingLayerName = "Particles";
        gameObject.GetComponent<Canvas>().sortingOrder = 10;

        AdjustScreen();
    }

    public void AdjustScreen()
    {
        // Keeps the visible width fixed, since orthographic size is half the view height: for
        // 1080x1920 the size is 3.6 * 1920 / 1080 = 6.4, the height is 12.8 and the width is 12.8
        // * 1080 / 1920 = 7.2 world units, the same width for any aspect.
        Camera.main.orthographicSize = 3.6f * (Screen.height * 1.0f / Screen.width);
    }

    public void ShowRewardCoin(Vector3 startPos, Vector3 targetPos, float delay, int rewardNum = 0, int coinNum = 3)
    {
        // Reset when called, not when the timer fires; with the default coinDelay and three coins,
        // the flights wait 0.15, 0.30 and 0.45 seconds.
        coinIndex = 0;

        Timer.Schedule(this, delay, () => {
            for (int i = 0; i < coinNum; i++)
            {
                GameObject coin = Instantiate(rewardCoin);
                coin.transform.SetParent(this.gameObject.transform, true);
                // Depth steps of 0.05: with coinNum 3, coins 0, 1 and 2 get z of -0.1, -0.05 and
                // 0, and each coin keeps that z through both tweens.
                coin.transform.position = new Vector3(startPos.x, startPos.y, -0.05f*(coinNum-(i+1)));
                float offsetX = Random.Range(-0.6f, 0.6f);
                float offsetY = Random.Range(-0.6f, 0.6f);
                Vector3 tempPos = new Vector3(startPos.x + offsetX, startPos.y + offsetY, -0.05f * (coinNum - (i + 1)));
                Vector3 coinTargetPos = new Vector3(targetPos.x, targetPos.y, -0.05f * (coinNum - (i + 1)));

                int itemReward = 0;
                // Only the last coin carries rewardNum, so the balance is credited once per batch;
                // the other coins land with 0 and play only the sound and effects.
                if(i == coinNum-1)
                {
                    itemReward = rewardNum;
                }

                coin.GetComponentInChildren<Animator>().enabled = true;
                System.Action callback = () => { StartCoinFly(coin, coinTargetPos, itemReward); };
                // The 0.4 second scatter to a random point within 0.6 of the start chains into the
                // main flight through a callback that captures this iteration's coin, target and
                // reward.
                coin.transform.DOMove(tempPos, 0.4f).OnComplete(callback.Invoke);
            }
        });
    }

    private void StartCoinFly(GameObject coin, Vector3 endPos, int rewardNum)
    {
        coinIndex++;
        System.Action onStart = () => {};
        System.Action callback = () => { CoinFlyEnd(coin, endPos, rewardNum); };
        // A one-second InQuad move speeds up toward the end, and the delay grows with coinIndex,
        // so the coins leave one after another.
        coin.transform.DOMove(endPos, 1).SetDelay(coinDelay * coinIndex)
            .SetEase(Ease.InQuad)
            .OnStart(onStart.Invoke)
            .OnComplete(callback.Invoke);
    }

    private void CoinFlyEnd(GameObject coin, Vector3 endPos, int rewardNum)
    {
        Destroy(coin);

        AudioManager.Instance.PlayAudioEffect("coin_fly");

        // Only a coin that carries a reward fires CoinFlyComplete, updates the balance and clears
        // GlobalVariables.CoinFlying.
        if (rewardNum != 0)
        {
            EventManager.Instance.TriggerEvent(Constants.CoinFlyComplete);
            // AnimateNum gets the balance before the next line adds the reward; for a balance of
            // 500 and a reward of 10000, it is passed 500 and 10000.
            Functions.Instance.AnimateNum(UserData.Instance.GetService().Coin, rewardNum, Functions.Instance.GetCurrentCoinLabel().GetComponent<Text>());
            UserData.Instance.GetService().Coin += rewardNum;
            GlobalVariables.CoinFlying = false;
        }

        GameObject tempStar = Instantiate(starEffect, this.canvas.transform);
        tempStar.transform.position = new Vector3(endPos.x + 0.1f, endPos.y, endPos.z);
        tempStar.transform.localScale = new Vector3(1, 1, 1);
        Destroy(tempStar, 4f);

        Hashtable hash = new Hashtable();
        hash.Add("amount", new Vector3(0.24f, 0.24f, 0));
        hash.Add("time", 1.6f);
        // Punches the top coin image by 0.24 on x and y over 1.6 seconds on every landing, not
        // only the one that carries the reward.
        iTween.PunchScale(GameSceneUIManager.Instance.topCoinImg, hash);
    }

    public void ShowTip(int type)
    {
        Debug.Log("show tip " + type);
        GameObject wordTip = Instantiate(infoBanner);
        wordTip.transform.SetParent(this.gameObject.transform, false);
        wordTip.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        // Forces alpha to 1 on both the image and the text, so a new banner starts opaque whatever
        // alpha the prefab has.
        wordTip.GetComponent<Image>().color = new Color(wordTip.GetComponent<Image>().color.r
            , wordTip.GetComponent<Image>().color.g
            , wordTip.GetComponent<Image>().color.b
            , 1);
        wordTip.GetComponentInChildren<Text>().color = new Color(wordTip.GetComponentInChildren<Text>().color.r
            , wordTip.GetComponentInChildren<Text>().color.g
            , wordTip.GetComponentInChildren<Text>().color.b
            , 1);
        // A type that matches none of these constants keeps the prefab's text.
        if (type == Constants.TipFoundWord)
        {
            wordTip.GetComponentInChildren<Text>().text = "You've found this word already!";
        } else if (type == Constants.TipFoundExtra)
        {
            wordTip.GetComponentInChildren<Text>().text = "You've found this extra word already!";
        } else if (type == Constants.TipClickOnlyOne)
        {
            wordTip.GetComponentInChildren<Text>().text = "Swipe the letters!";
        }
        else if (type == Constants.TipChapterLocked)
        {
            wordTip.GetComponentInChildren<Text>().text = "Chapter locked. Please continue your challenge!";
        }
        else if (type == Constants.TipLevelLocked)
        {
            wordTip.GetComponentInChildren<Text>().text = "Level locked. Continue your challenge now!";
        }

        StartCoroutine(PlayFoundWordAnime(wordTip));
    }

    private IEnumerator PlayFoundWordAnime(GameObject wordTip)
    {
        bool played = false;
        var t = 0f;
        var speed = 0f;
        yield return new WaitForSeconds(.4f);
        while (!played)
        {
            // This check runs before the fade step, so the pass after alpha reaches 0 destroys the
            // banner and ends the loop.
            if(wordTip.GetComponent<Image>().color.a <= 0f)
            {
                played = true;
                Destroy(wordTip);
            }
            wordTip.GetComponent<Image>().color = Color.Lerp(new Color(255, 255, 255, 1), new Color(255, 255, 255, 0), t);
            wordTip.GetComponentInChildren<Text>().color = Color.Lerp(new Color(wordTip.GetComponentInChildren<Text>().color.r
                , wordTip.GetComponentInChildren<Text>().color.g
                , wordTip.GetComponentInChildren<Text>().color.b
                , 1), new Color(wordTip.GetComponentInChildren<Text>().color.r
                , wordTip.GetComponentInChildren<Text>().color.g
                , wordTip.GetComponentInChildren<Text>().color.b
                , 0), t);
            yield return new WaitForFixedUpdate();
            speed += 0.1f;
            // Speed grows by 0.1 per fixed step, so t accelerates: after n steps t = 0.001 *
            // n(n+1) with a 0.02 second step, which first reaches 1 at n = 32, about 0.64 seconds;
            // Lerp clamps t there, at alpha 0.
            t += Time.fixedDeltaTime * speed;
        }
    }

    public void ObjectMoveTo(GameObject srcObj, Vector3 startPos, Vector3 targetPos, float tm)
    {
        flyingLetter++;
        GameObject tempObj = Instantiate(srcObj);
        tempObj.transform.SetParent(this.gameObject.transform, false);
        tempObj.transform.position = startPos;
        // When the linear move ends, iTween calls ObjectFLyEnd by name on this object, passing the
        // copy.
        iTween.MoveTo(tempObj, iTween.Hash("position", targetPos
            , "time", tm
            , "isLocal", false
            , "easeType", iTween.EaseType.linear
            , "oncomplete", "ObjectFLyEnd"
            , "oncompleteparams", tempObj
            , "oncompletetarget", gameObject));
    }

    public void ObjectFLyEnd(GameObject obj)
    {
        GameObject tempStar = Instantiate(starEffect, this.canvas.transform);
        tempStar.transform.position = obj.transform.position;
        Destroy(tempStar, 4f);

        // The copy is hidden right away, because Destroy only takes effect at the end of the
        // frame.
        obj.SetActive(false);
        Destroy(obj);
        flyingLetter--;
        // Runs once per batch: with three copies in flight, only the third landing brings the
        // count to 0 and adds one to the extra-word count.
        if (flyingLetter == 0)
        {
            GlobalVariables.CurrentLevelExtraWordFoundNum++;
            WordRegion.Instance.ProcessFindExtraWordEnd();
        }
    }

    public void TestCoinFly()
    {
        // Find returns null if TestPanel or CoinFly is missing, and the chained call then throws.
        GameObject tCoin = this.transform.Find("TestPanel").Find("CoinFly").gameObject;
        Vector3 tStartPos = tCoin.transform.position;
        ShowRewardCoin(tStartPos, Functions.Instance.GetCurrentCoinImage().transform.position, 0f, 10000);
    }

    IEnumerator coinFly(Vector3 pos)
    {
        // Starts 30 batches, one per fixed step, and each batch resets the shared coinIndex.
        for(int i = 0; i < 30; i++)
        {
            ShowRewardCoin(pos, Functions.Instance.GetCurrentCoinImage().transform.position, 0f, 10000);
            yield return new WaitForFixedUpdate();
        }
    }

    public void TestAchievement()
    {
        UserData.Instance.GetService().CoinWordsFound += 20;
        UserData.Instance.GetService().ExtraWordsFound += 100;
        UserData.Instance.GetService().WordsFound += 50;
        UserData.Instance.GetService().HintUsed += 50;
        UserData.Instance.GetService().FriendsInvited += 20;
        UserData.Instance.GetService().GiftsSent += 300;
        UserData.Instance.GetService().ConsecutiveLogin += 1;

        AchievementDlg.Instance.RefreshUI();
    }

    public void TestSaveData()
    {
        UserData.Instance.Save();
    }
}
