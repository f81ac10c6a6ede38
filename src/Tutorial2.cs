/*
 * Runs a two-step tutorial overlay with arrows bouncing sideways. While the overlay is enabled,
 * all buttons and the LineDrawer are switched off. The got-it button records progress 3 and shows
 * step two. Step two hides the first panel, circle, arrow and masks, shows the free hint, sets the
 * hint discount amount to 100 and turns click events back on for "Hint".
 */
using System.Collections;
using UnityEngine;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;

public class Tutorial2 : MonoBehaviour
{
    public GameObject infoStep1;
    public GameObject infoStep2;

    public GameObject maskShuffle;
    public GameObject maskHint;
    public GameObject maskHint2;

    public GameObject leftCircle;
    public GameObject rightCircle;

    public GameObject leftArrow;
    public GameObject rightArrow;

    private static Tutorial2 instance;
    public static Tutorial2 Instance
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

    void Start () {
        // Progress above 2 means step one was already acknowledged, so the overlay reopens
        // directly at step two.
        if (UserData.Instance.GetService().TutorialProgress > 2)
        {
            ShowStepTwo();
        }
        // Each arrow moves to local x of -150 (left) or +150 (right) over 0.6 s with linear
        // easing. It then ping-pongs back and forth indefinitely.
        Hashtable hash1 = new Hashtable();
        hash1.Add("x", -150);
        hash1.Add("time", 0.6f);
        hash1.Add("easeType", "linear");
        hash1.Add("loopType", "pingPong");
        hash1.Add("isLocal", true);

        Hashtable hash2 = new Hashtable();
        hash2.Add("x", 150);
        hash2.Add("time", 0.6f);
        hash2.Add("easeType", "linear");
        hash2.Add("loopType", "pingPong");
        hash2.Add("isLocal", true);

        iTween.MoveTo(leftArrow, hash1);
        iTween.MoveTo(rightArrow, hash2);
    }

    public void UpdateCamera()
    {
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        gameObject.GetComponent<Canvas>().sortingLayerName = "UI";
        gameObject.GetComponent<Canvas>().sortingOrder = UIConfig.DialogSortingOrder;
    }

    void OnEnable()
    {
        GameSceneUIManager.Instance.ToggleAllBtnClickEvents(false);
        // Turning off the LineDrawer object stops letter dragging while the overlay is up.
        GameLogic.Instance.gameObject.transform.Find("LineDrawer").gameObject.SetActive(false);
    }

    public void BtnGotItClicked()
    {
        UserData.Instance.GetService().TutorialProgress = 3;
        ShowStepTwo();
    }
    public void ShowStepTwo()
    {

        infoStep1.SetActive(false);
        leftCircle.SetActive(false);
        leftArrow.SetActive(false);
        maskShuffle.SetActive(false);
        maskHint.SetActive(false);
        maskHint2.SetActive(true);
        infoStep2.SetActive(true);
        GameSceneUIManager.Instance.ShowFreeHint(true);

        UserData.Instance.GetService().HintDiscountAmount = 100;

        GameSceneUIManager.Instance.ToggleSelectBtnClickEvents("Hint", true);
    }
}
