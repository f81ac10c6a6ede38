/*
 * A contact dialog: Send mails, marks the current version as rated, turns a pending rate-or-mail
 * tutorial into a reward flag and closes. Cancel drops the tutorial flag and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core.UI {
  public class ContactUsDlg : Dialog {
    
    private static ContactUsDlg instance = null;
    
    public ContactUsDlg() {
    }

    public static ContactUsDlg Instance {
      get { return instance; }
    }

    protected override void Awake() {
      base.Awake();
      instance = this;
    }

    public void BtnSendClicked() {
      Functions.Instance.SendMail();
      // ResumeFromDesktop is cleared when the mail is sent.
      GlobalVariables.ResumeFromDesktop = false;
      UserData.Instance.GetService().IOS_CurrentVersionRated = true;
			if (GlobalVariables.RateOrMailTutorial) {
				GlobalVariables.RateOrMailReward = true;
			}
			this.Close ();
    }

    public void BtnCancelClicked() {
			if (GlobalVariables.RateOrMailTutorial) {
					GlobalVariables.RateOrMailTutorial = false;
			}
			this.Close ();
    }
  }
}
