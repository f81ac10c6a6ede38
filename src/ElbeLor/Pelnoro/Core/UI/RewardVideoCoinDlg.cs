/*
 * Announces coins earned from a reward video and flies them to the coin counter on OK. Each enable
 * draws a new amount, and Awake starts the looping rotation of the background light.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class RewardVideoCoinDlg : Dialog
    {
        private static RewardVideoCoinDlg instance = null;
        public GameObject CoinImg;
        public GameObject bgLight;
        public Text rewardNum;

        private int rewardCoinNum;

        public static RewardVideoCoinDlg Instance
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
            Functions.Instance.LoopRotate(bgLight, 24);
        }

        protected override void Start()
        {
            base.Start();
        }

        void OnEnable()
        {
            // The integer Random.Range excludes its maximum, so the offset is -10 to 5: a base of
            // 50 gives 40 to 55. It is redrawn on every enable, and BtnOkClicked pays exactly the
            // number displayed.
            rewardCoinNum = GameConfig.Prices[GameConfig.RewardVideoCoinNum] + Random.Range(-10, 6);
            rewardNum.text = "+" + rewardCoinNum.ToString();
        }

        public void BtnOkClicked()
        {
            // Closes first, then starts the coin fly from CoinImg's position to the current coin
            // image after a 0.2 s delay.
            Close();
            TopCanvasManager.Instance.ShowRewardCoin(CoinImg.transform.position, Functions.Instance.GetCurrentCoinImage().transform.position, 0.2f, rewardCoinNum, 3);
        }
    }
}
