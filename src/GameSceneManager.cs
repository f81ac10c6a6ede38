/*
 * Prepares the game scene. Awake forces fullscreen and refreshes the UI, and Start sizes the
 * camera, fades in and starts the game music. Pause and quit events are passed to
 * ApplicationController.
 */
using UnityEngine;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;
using System.Timers;

public class GameSceneManager : MonoBehaviour {

    public GameObject rewardCoin;

    void Awake()
    {
        Screen.fullScreen = true;

        UIManager.Instance.RefreshUI();
        GameSceneUIManager.Instance.ShowUI();
    }
    // Use this for initialization
    void Start () {
        AdjustScreen();

        Transition.Instance.gameObject.GetComponent<Transition>().PlayFadeInAnim();
        AudioManager.Instance.PlayAudioMusic("game");
    }

    public void AdjustScreen()
    {
        // The orthographic size is half the visible height, so 3.6 × height/width keeps the
        // visible width at 7.2 units. For example, 1080 × 1920 gives 6.4.
        Camera.main.orthographicSize = 3.6f * ((Screen.height * 1f) / Screen.width);
    }

    void OnApplicationPause(bool isPause)
    {
        Debug.Log("###GameScene OnApplicationPause");
        ApplicationController.ProcessApplicationPause(isPause);
    }

    void OnApplicationQuit()
    {
        ApplicationController.ProcessApplicationQuit();
    }

    void OnEnable() {
    }
}
