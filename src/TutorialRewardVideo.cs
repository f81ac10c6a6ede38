/*
 * Shows a tutorial overlay that points at the reward video button. While it is shown, the
 * LineDrawer is hidden and GlobalVariables.ShowingTutorial is true. The got-it button reverses
 * both, records completion and destroys the overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;

public class TutorialRewardVideo : MonoBehaviour {
    public GameObject Arrow;
    public GameObject Mask;

    // Use this for initialization
    void Start () {
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        gameObject.GetComponent<Canvas>().sortingLayerName = "UI";
        gameObject.GetComponent<Canvas>().sortingOrder = UIConfig.DialogSortingOrder;
        LineDrawer.instance.gameObject.SetActive(false);
        GlobalVariables.ShowingTutorial = true;

        // The mask is placed at the reward video button's world position so that it frames that
        // button.
        Mask.transform.position = GameSceneUIManager.Instance.rewardVideoBtn.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void BtnGotItClicked()
    {
        GlobalVariables.ShowingTutorial = false;
        LineDrawer.instance.gameObject.SetActive(true);
        UserData.Instance.GetService().RewardVideoTutorialFinished = true;
        Destroy(gameObject);
    }
}
