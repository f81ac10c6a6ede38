/*
 * Notice shown when no more levels exist; OK fades out and returns to the main scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI {
	public class MoreComingDlg : Dialog {
		
		private static MoreComingDlg instance = null;
		
		public static MoreComingDlg Instance
		{
			get { return instance; }
		}

		protected override void Awake() {
			base.Awake (); 

			instance = this;
		}
			
		public override void Show()
		{
			base.Show ();

			// Hide the black-guard top
			Timer.Schedule(this, 0.5f, delegate() {
				TransMaskDlg.Instance.Disable();
			});
		}
			
		public void BtnOkClicked() 
		{
            GameObject transitionObj = GameObject.FindGameObjectWithTag("Transition");
            ElbeLor.Pelnoro.Core.UI.Transition transition = transitionObj.GetComponent<ElbeLor.Pelnoro.Core.UI.Transition>();
            transition.PlayFadeOutAnim();
		    
            // The 0.6 s delay lets the fade-out play before the scene loads; fromScene records
            // that the player came from the game scene.
            Timer.Schedule(this, 0.6f, delegate() {
				GlobalVariables.fromScene = "GameScene";
				UnityEngine.SceneManagement.SceneManager.LoadScene("MainScene");
			});
		}
	}
}
