/*
 * Tutorial dialog for extra words. It records itself as the static instance, can fire the title
 * Animator's "show" trigger, and closes from either its OK button or its close button.
 */
using UnityEngine;

namespace ElbeLor.Pelnoro.Core.UI
{
	public class ExtraWordTutorialDlg : Dialog
	{
		private static ExtraWordTutorialDlg instance = null;
		public Animator titleAnim;

		public static ExtraWordTutorialDlg Instance
		{
			get { return instance; }
		}

		protected override void Awake()
		{
			base.Awake();
			instance = this;
		}

		protected override void Start()
		{
			base.Start();
		}

		private void ShowTitle()
		{
			titleAnim.SetTrigger("show");
		}

		public void BtnOkClicked()
		{
			this.Close();
		}

		public void BtnCloseClicked()
		{
			this.Close();
		}


	}
}
