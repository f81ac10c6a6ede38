/*
 * Shows update notes and pays an update reward. Show turns GlobalVariables.updateText into lines.
 * OK disables the buttons and flies GameConfig.Prices[RewardUpdateCoinNum] coins to the counter.
 * The CoinFlyComplete event, subscribed only while the dialog is enabled, hides it 0.6 s later and
 * opens the next queued dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;
using UnityEngine.Events;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class RewardUpdateDlg : Dialog
    {
        private static RewardUpdateDlg instance = null;
        public GameObject CoinImg;
        public Text updateText;
        public GameObject btnOk;
        public GameObject btnClose;
        private UnityAction coinFly;

        public static RewardUpdateDlg Instance
        {
            get
            {
                return instance;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            instance = this;
            coinFly = new UnityAction(CoinFlyEnd);
        }

        public void BtnOkClicked()
        {
            ToggleBtnClick(false);
            // The coin fly starts at CoinImg and ends at the current coin image, with a 0.2 s
            // delay; its completion event is what leads to CoinFlyEnd.
            TopCanvasManager.Instance.ShowRewardCoin(CoinImg.transform.position, Functions.Instance.GetCurrentCoinImage().transform.position, 0.2f, GameConfig.Prices[GameConfig.RewardUpdateCoinNum], 3);
        }

        public override void Show()
        {
            Debug.Log("show RewardUpdateDlg");

            base.Show();

            string textShow = string.Empty;

            // Each '/' becomes a line break: "A/B/C" shows as three lines, and text without '/' is
            // shown unchanged as a single line.
            string[] result = GlobalVariables.updateText.Split(new char[] { '/' });
            for (int i = 0; i < result.Length; i++)
            {
                Debug.Log("sentence " + result[i]);
                textShow += (i == 0 ? string.Empty : "\n") + result[i];
            }

            updateText.text = textShow;
        }

        private void CoinFlyEnd()
        {
            if (gameObject.activeSelf)
            {
                // After 0.6 s the dialog hides, using Hide rather than Close, and then shows one
                // name from DialogOpenList, so queued dialogs appear one at a time.
                Timer.Schedule(this, 0.6f, () =>
                {
                    Hide();

                    // Dequeue on an empty queue throws, hence the count check.
                    if (GlobalVariables.DialogOpenList.Count > 0)
                    {
                        DialogManager.Instance.ShowDialog(GlobalVariables.DialogOpenList.Dequeue());
                    }
                });
            }
        }

        /// <summary>
        /// Toggle button click.
        /// </summary>
        /// <param name="isEnable">is button enable.</param>
        public void ToggleBtnClick(bool isEnable)
        {
            btnOk.GetComponent<Image>().raycastTarget = isEnable;
            btnClose.GetComponent<Image>().raycastTarget = isEnable;
        }

        void OnEnable()
        {
            // Each time the dialog is enabled, the buttons are re-enabled and the listener is
            // added; OnDisable removes it, so it is only subscribed while visible.
            ToggleBtnClick(true);
            EventManager.Instance.StartListening(Constants.CoinFlyComplete, coinFly);
        }

        void OnDisable()
        {
            EventManager.Instance.StopListening(Constants.CoinFlyComplete, coinFly);
        }
    }

}
