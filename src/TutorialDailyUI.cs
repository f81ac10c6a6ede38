/*
 * Shows the daily UI tutorial overlay, placing its canvas on the main camera at dialog sorting
 * order in Awake. FinishTutorial records completion and destroys the overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;

public class TutorialDailyUI : MonoBehaviour {
    private static TutorialDailyUI instance;

    public static TutorialDailyUI Instance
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

    void Start () {
        
	}
	
	void Update () {
		
	}

    private void UpdateCamera()
    {
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        gameObject.GetComponent<Canvas>().sortingLayerName = "UI";
        gameObject.GetComponent<Canvas>().sortingOrder = UIConfig.DialogSortingOrder;
    }

    public void FinishTutorial()
    {
        // The completion flag is stored before Destroy, so the step counts as done even though the
        // overlay disappears at once.
        UserData.Instance.GetService().IfDailyUITutorialCompleted = true;
        Destroy(gameObject);
    }
}
