using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.Services;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Utils;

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
        UserData.Instance.GetService().IfDailyUITutorialCompleted = true;
        Destroy(gameObject);
    }
}
