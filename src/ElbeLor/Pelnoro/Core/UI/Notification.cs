/*
 * Holds a reference to a notification toggle object and logs a message when its button handler is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;
using DG.Tweening;

namespace ElbeLor.Pelnoro.Core.UI {
	public class Notification : MonoBehaviour {

        public GameObject notificationToggle;
		public static Notification instance;

		public static Notification Instance
		{
			get { return instance; }
		}

		public void BtnNotificationClicked()
		{
			Debug.Log("notification clicked");
		}

	}
}
