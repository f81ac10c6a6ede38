/*
 * Shows the daily game tutorial overlay. Awake sets up the canvas, and Start names the butterfly
 * word in the text and blocks every button. ShowStepTwo swaps the info panels. FinishTutorial
 * records completion, restores the buttons and destroys the overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;

public class TutorialDailyGame : MonoBehaviour
{
    private static TutorialDailyGame instance;
    public GameObject mask;
    public GameObject info1;
    public GameObject info2;
    public Text infoText;

    public static TutorialDailyGame Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        UpdateCamera();
    }

    void OnEnable()
    {
    }

    void Start () {
        // The word is wrapped in a rich-text colour tag. If currButterflyWord is null, C#
        // concatenation inserts nothing in its place.
        infoText.text = "Play the word <color=#0086eeff>" + WordRegion.Instance.currButterflyWord + "</color> to collect a butterfly!";
        GameSceneUIManager.Instance.ToggleAllBtnClickEvents(false);
    }
	
	void Update () {
		
	}

    public void UpdateCamera()
    {
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        gameObject.GetComponent<Canvas>().sortingLayerName = "UI";
        gameObject.GetComponent<Canvas>().sortingOrder = UIConfig.DialogSortingOrder;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void ShowStepTwo()
    {
        info1.SetActive(false);
        info2.SetActive(true);
    }

    public void FinishTutorial()
    {
        // Button events are restored here because Start turned them all off. Destroying the object
        // ends the overlay for good.
        UserData.Instance.GetService().IfDailyTutorialCompleted = true;
        GameSceneUIManager.Instance.ToggleAllBtnClickEvents(true);
        Destroy(gameObject);
    }
}
