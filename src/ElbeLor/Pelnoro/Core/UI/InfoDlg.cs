/*
 * Generic message popup. Show fills in the title, body and button label and shows the coin icon
 * only when asked. It then moves the dialog to last sibling, so Unity UI draws it above its
 * siblings, and opens it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI {
	public class InfoDlg : Dialog {

		public Text titleText;
		public Text infoText;
		public Image coinImg;
        public Text btnText;

		
		private static InfoDlg instance = null;
		
		public static InfoDlg Instance
		{
			get { return instance; }
		}
		
		protected override void Awake() {
			base.Awake (); 
			
			instance = this;
		}

        public void Show(string title, string info, bool ifShowCoin = false, string btnText = "OK")
		{
			if (ifShowCoin)
				coinImg.gameObject.SetActive(true);
			else
				coinImg.gameObject.SetActive(false);
			
			titleText.text = title;
			infoText.text = info;
            this.btnText.text = btnText;
            base.gameObject.transform.SetAsLastSibling();

			base.Show ();
		}
		
		public override void Close()
		{
			base.Close ();
		}
	}
}
