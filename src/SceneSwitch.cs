/*
 * Provides scene changes that play the tagged Transition object's fade-out and, 0.6 seconds later,
 * record the origin in GlobalVariables.fromScene and load the target scene. The singleton and
 * transition reference are set in Awake, so the switch methods must not run before it.
 */
using UnityEngine;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine.SceneManagement;

public class SceneSwitch  : MonoBehaviour {
	private static SceneSwitch instance;
	private GameObject transition;

	public static SceneSwitch Instance{
		get{ 
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
		transition = GameObject.FindGameObjectWithTag("Transition");
	}

	public void SwitchToChapterScene(string from)
	{
		transition.GetComponent<Transition> ().PlayFadeOutAnim ();
		Timer.Schedule (this, 0.6f, () => {
			GlobalVariables.fromScene=from;
			SceneManager.LoadScene("ChapterScene");
		});
        // This save runs immediately, before the delayed load, while SwitchToMainScene saves
        // inside the callback just before its interstitial.
        UserData.Instance.Save();

	}

	public void SwitchToMainScene(string from)
	{
		transition.GetComponent<Transition> ().PlayFadeOutAnim ();
		Timer.Schedule (this, 0.6f, () => {
            GlobalVariables.fromScene= from;
            UserData.Instance.Save();
            ElbeLorAdManager.Instance.ShowInterstitial();
            SceneManager.LoadScene("MainScene");
		});
	}

    public void SwitchToDailyScene()
    {
        transition.GetComponent<Transition>().PlayFadeOutAnim();
        Timer.Schedule(this, 0.6f, () =>
        {
            // The origin is the scene active when the callback fires, not a name passed in.
            GlobalVariables.fromScene = SceneManager.GetActiveScene().name;
            SceneManager.LoadScene("DailyScene");
        });
    }
    
}
