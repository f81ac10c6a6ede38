/*
 * Shows a two-panel tutorial for the word currently being checked. On enable it blocks all
 * buttons, sizes the mask to that word, calls LineDrawer.RestoreLetterStatus and turns off the
 * LineDrawer. The final button submits the word as an extra word, plays the cheer and preview
 * effects, clears the word and finishes the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;

public class Tutorial4 : MonoBehaviour
{
    public GameObject infoStep1;
    public GameObject infoStep2;
    public GameObject mask;

    private string checkword = string.Empty;
    private static Tutorial4 instance;

    public static Tutorial4 Instance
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

    public void UpdateCamera()
    {
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        gameObject.GetComponent<Canvas>().sortingLayerName = "UI";
        gameObject.GetComponent<Canvas>().sortingOrder = UIConfig.DialogSortingOrder;
    }

    void OnEnable()
    {
        GameSceneUIManager.Instance.ToggleAllBtnClickEvents(false);
        // The word is copied here because BtnStepTwoClicked clears WordRegion.currCheckWord before
        // finishing.
        checkword = WordRegion.Instance.currCheckWord;
        int length = checkword.Length;
        // The mask width is 50 per letter plus 30, and the height is 64. A four-letter word gives
        // 230 by 64, and an empty word gives 30.
        mask.GetComponent<RectTransform>().sizeDelta = new Vector2 (50*length + 30, 64);
        LineDrawer.instance.RestoreLetterStatus();
        GameLogic.Instance.gameObject.transform.Find("LineDrawer").gameObject.SetActive(false);
    }

    public void BtnStepOneClicked()
    {
        ShowStepTwo();
    }

    public void ShowStepTwo()
    {

        infoStep1.SetActive(false);
        infoStep2.SetActive(true);
    }

    public void BtnStepTwoClicked()
    {
        WordRegion.Instance.ProcessFoundExtraWord(checkword);
        WordRegion.Instance.ShowCheer();
        TextPreview.instance.FadeOut();
        TextPreview.instance.ShowExtraWordAnime();
        WordRegion.Instance.currCheckWord = string.Empty;
        TutorialManager.Instance.FinishTutorial();
    }
}
