/*
 * Shows a one-step tutorial overlay on the main camera at dialog sorting order. Start passes its
 * Mask to WordRegion.GetRegion for the word "SON" and turns off the LineDrawer. The got-it button
 * hands completion to TutorialManager.FinishTutorial.
 */
using UnityEngine;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;

public class Tutorial3 : MonoBehaviour
{
    private static Tutorial3 instance;
    public static Tutorial3 Instance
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

    public GameObject Mask;

    void Start()
    {
        UpdateCamera();
        WordRegion.Instance.GetRegion("SON", Mask);
        GameLogic.Instance.gameObject.transform.Find("LineDrawer").gameObject.SetActive(false);
    }

    public void BtnGotItClicked()
    {
        TutorialManager.Instance.FinishTutorial();
    }

    public void UpdateCamera()
    {
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        gameObject.GetComponent<Canvas>().sortingLayerName = "UI";
        gameObject.GetComponent<Canvas>().sortingOrder = UIConfig.DialogSortingOrder;
    }
}
