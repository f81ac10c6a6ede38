/*
 * Runs a paged tutorial dialog on top of a PageView, with one selector dot per page. Start
 * connects the page-change callback that lights the dot for the current page, and OnDestroy
 * disconnects it. Show always goes back to the first page and its dot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class HowToPlayDlg : Dialog
    {
        public List<GameObject> selectors;
        public GameObject BtnNext;
        [SerializeField]
        private PageView pageView;
        private static HowToPlayDlg instance;
		public HowToPlayDlg()
		{

		}

		public static HowToPlayDlg Instance{
			get => instance;
		}

    	protected override void Awake()
		{
			base.Awake();
			instance = this;
		}

        protected override void Start()
        {
            base.Start();
            // The callback is connected in Start and cleared in OnDestroy, so PageView does not
            // keep this dialog after it is destroyed.
            pageView.OnPageChanged = pageChanged;
        }

		public override void Show()
    	{
            UnityEngine.Debug.Log("show how to play dlg");
    		base.Show();

    		// Resets to page 0 on every Show, whichever page was open last time.
    		pageView.currentPageIndex = 0;

            pageView.pageTo(pageView.currentPageIndex);

    		ClearSelectors();
    		selectors[0].transform.Find("Active").gameObject.SetActive(true);

            BtnNext.GetComponent<Button>().interactable = true;
    	}

        private void pageChanged(int index)
        {
            UnityEngine.Debug.Log("page changed");
            ClearSelectors();
            // index is used directly as a position in selectors, so there must be at least as many
            // selectors as pages.
            selectors[index].transform.Find("Active").gameObject.SetActive(true);
        }

        public void ClearSelectors()
        {
            foreach(GameObject  selector in selectors)
            {
                selector.transform.Find("Active").gameObject.SetActive(false);
            }
        }

        public void RightBtnClicked()
        {
        	pageView.pageRight();
        }

        public void LeftBtnClicked()
        {
        	pageView.pageLeft();
        }

        private void OnDestroy()
        {
            // Clears the callback that was assigned in Start.
            pageView.OnPageChanged = null;
        }
    }
}
