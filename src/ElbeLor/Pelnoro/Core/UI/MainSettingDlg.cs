/*
 * Settings panel for sound, music, notifications, rating, contact, quitting and the social login
 * button. The on/off state of each switch lives in UserData's service object. Show paints each
 * button's sprite from those flags. Each click handler flips its flag, applies it to AudioManager
 * or NotificationManager and swaps the sprite to match. The login button's label and bonus tag
 * follow the login state: they are set in Awake and refreshed whenever FacebookStatusChanged
 * fires.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;
using DG.Tweening;
using UnityEngine.Events;

namespace ElbeLor.Pelnoro.Core.UI {
    public class MainSettingDlg : Dialog {

        public GameObject loginFacebookBtn;
        public GameObject rateUsBtn;
        public GameObject quitBtn;
        public GameObject musicBtn;
        public GameObject soundBtn;
        public GameObject bonusTag;
        public GameObject iconFb; 
		UnityAction eventListener;

        private bool toggleClickEnabled;

        public static MainSettingDlg instance;

        public static MainSettingDlg Instance
        {
            get { return instance; }
        }

 	public GameObject notificationBtn;
        protected override void Awake()
        {
            base.Awake();
			// Subscribing in Awake rather than OnEnable keeps the label current while the panel is
			// hidden; OnDestroy removes this same delegate.
			eventListener = new UnityAction(UpdateFacebookButton);
			EventManager.Instance.StartListening(Constants.FacebookStatusChanged, eventListener);
            instance = this;
			// Sets the label right away instead of waiting for the first status event.
			UpdateFacebookButton();

        }
		/// <summary>
		/// Logged in: label "Logout" and no bonus tag. Logged out: label "Data Sync" with the bonus
		/// tag shown.
		/// </summary>
		private void UpdateFacebookButton()
		{
				if (FacebookUtilities.Instance.CheckFacebookLogin())
				{
					bonusTag.SetActive(false);
        	        loginFacebookBtn.GetComponentInChildren<Text>(true).text = "Logout";
				}
				else
				{
					bonusTag.SetActive(true);
					loginFacebookBtn.GetComponentInChildren<Text>(true).text = "Data Sync";
				}
		}

        protected override void Start()
        {
            base.Start();
        }

        public override void Show()
        {
            base.Show();

            toggleClickEnabled = false;
  	          // The sprites are loaded from Resources on every Show, so they reflect the saved
  	          // flags each time the panel opens.
  	          if (UserData.Instance.GetService().NotificationEnabled)
            {
                notificationBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnNotificationOn");
            }
            else
            {
                notificationBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnNotificationOff");
            }

            if (UserData.Instance.GetService().SoundEnabled)
            {
                soundBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnSoundOn");
            }
            else
            {
                soundBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnSoundOff");
            }

            if (UserData.Instance.GetService().MusicEnabled)
            {
                musicBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnMusicOn");
            }
            else
            {
                musicBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnMusicOff");
            }    
            toggleClickEnabled = true;
        }

        //quit button clicked
        public void BtnQuitClicked()
        {
             Debug.Log("BtnQuitClicked");
             DialogManager.Instance.ShowDialog("QuitDlg");

        }

        public void BtnRateUsClicked()
        {
            Debug.Log("BtnRateUsClicked");
            // Opens this app's page through the store's URL scheme, built from
            // GeneralConfig.PackageName.
            Application.OpenURL("market://details?id=" + GeneralConfig.PackageName);
        }

        public void BtnContactUsClicked(){
            Debug.Log("BtnContactUsClicked");
            Functions.Instance.SendMail();
        }

        public void BtnLoginFacebookClicked()
        {
            Debug.Log("BtnLoginFacebookClicked");
            // Logged in: asks for confirmation through LogoutWarningDlg instead of logging out at
            // once. Logged out: starts the login flow.
            if (FacebookUtilities.Instance.CheckFacebookLogin())
                DialogManager.Instance.ShowDialog("LogoutWarningDlg");
            else{
                FacebookUtilities.Instance.LoginWithFacebook();
            }
                
        }

        

        public void BtnSoundClicked()
        {
            // Flips SoundEnabled, mutes or unmutes sound effects to match, shows the matching
            // sprite and saves the flag.
            if (UserData.Instance.GetService().SoundEnabled)
            {
                UserData.Instance.GetService().SoundEnabled = false;
                AudioManager.Instance.SetAudioEffectMute(true);
                soundBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnSoundOff");
            }
            else
            {
                soundBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnSoundOn");
                UserData.Instance.GetService().SoundEnabled = true;
                AudioManager.Instance.SetAudioEffectMute(false);
			}
            UserData.Instance.Save();
        }

        public void BtnMusicClicked()
        {
            if (UserData.Instance.GetService().MusicEnabled)
            {
                UserData.Instance.GetService().MusicEnabled = false;
                AudioManager.Instance.SetAudioMusicMute(true);
                musicBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnMusicOff");
            }
            else
            {
                musicBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnMusicOn");
                UserData.Instance.GetService().MusicEnabled = true;
                AudioManager.Instance.SetAudioMusicMute(false);
			
            }

            // Writes the changed music flag to storage; this runs for both directions.
            UserData.Instance.Save();

        }

        public void BtnHowToPlayClicked()
        {
            Hide();
            DialogManager.Instance.ShowDialog("HowToPlayDlg");
        }

        public void BtnNotificationClicked()
        {
            // Turning off clears pending notifications. Turning on clears them first and then
            // registers them again, so registering starts with none pending.
            if(UserData.Instance.GetService().NotificationEnabled){
                UserData.Instance.GetService().NotificationEnabled = false;
                notificationBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnNotificationOff");
				NotificationManager.ClearNotifications();
                UserData.Instance.GetService().NotificationEnabled = false;
				Debug.Log("disable notification");
			}
                
            else
            {
                notificationBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnNotificationOn");

                UserData.Instance.GetService().NotificationEnabled = true;
				NotificationManager.ClearNotifications();
				NotificationManager.RegisterNotifications();
			
            }
                
        }

        //close
        public void BtnCloseClicked(){
             Close();
        }
		   /// <summary>
		   /// Ends the subscription made in Awake, so the event no longer calls into a destroyed
		   /// panel.
		   /// </summary>
		   void OnDestroy()
        {
			EventManager.Instance.StopListening(Constants.FacebookStatusChanged, eventListener);

		}

    }
}
