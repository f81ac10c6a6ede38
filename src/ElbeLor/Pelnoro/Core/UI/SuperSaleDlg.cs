/*
 * Presents a timed coin offer whose details come from SuperSaleConfig.Sales, indexed by the user's
 * SuperSaleType. Show marks the sale as seen, picks the layout and starts UpdateRemainTm once per
 * second. UpdateRemainTm refreshes the sale state and either shows a countdown or closes the
 * dialog once the sale is no longer shown. Buying masks the screen and, 0.4 s later, requests
 * product SuperSaleType + 6 from the purchaser.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using DG.Tweening;
using System;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class SuperSaleDlg : Dialog
    {
        private static SuperSaleDlg instance = null;
        public GameObject CoinImg;
        public Text discountText;
        public Text coinText;
        public Text remainTm;
        public Text priceText;
        public Text newBieInfo;
        public GameObject banner;
        private static Timer.Task scheduledTask;

        public static SuperSaleDlg Instance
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
        }

        public override void Show () {
            base.Show();
            // ShopDlg.CheckSuperSale lists the sale item only after this flag is set.
            UserData.Instance.GetService().FirstTimeSuperSaleShown = true;

            GlobalVariables.SuperSaleDisplayed = true;
            // Type 0 shows the newcomer info line and moves the banner up to y 65; other types
            // hide it and place the banner at y 45.
            if (UserData.Instance.GetService().SuperSaleType == 0)
            {
                newBieInfo.gameObject.SetActive(true);
                banner.transform.localPosition = new Vector3(0, 65, 0);
            }
            else
            {
                banner.transform.localPosition = new Vector3(0, 45, 0);
                newBieInfo.gameObject.SetActive(false);
            }
            
            // A first delay of 0 fills the countdown text immediately instead of one second later.
            InvokeRepeating("UpdateRemainTm", 0, 1);
            
            discountText.text = SuperSaleConfig.Sales[UserData.Instance.GetService().SuperSaleType]["discount"].ToString() + "%";;
            coinText.text = SuperSaleConfig.Sales[UserData.Instance.GetService().SuperSaleType]["num"].ToString();
            // Prices are in hundredths: 499 becomes 4.99 and shows as "$4.99".
            priceText.text = "$" + (SuperSaleConfig.Sales[UserData.Instance.GetService().SuperSaleType]["price"] / 100f).ToString();
        }

        public void BtnBuyClicked()
        {
            Debug.Log("purchase product index " + UserData.Instance.GetService().SuperSaleType);

            MaskDlg.Instance.gameObject.SetActive(true);
            Timer.Schedule(this, 0.4f, () =>
            {
                // Sale products sit at purchaser index type + 6, so type 0 buys index 6 and type 2
                // buys index 8.
                Purchaser.Instance.BuyProduct(UserData.Instance.GetService().SuperSaleType + 6);
            });
        }

        public void BtnOkClicked()
        {
            Close();
            // Pays the reward-video coin amount from GameConfig, starting from CoinImg, after
            // closing.
            int rewardCoinNum = GameConfig.Prices[GameConfig.RewardVideoCoinNum];
            TopCanvasManager.Instance.ShowRewardCoin(CoinImg.transform.position, Functions.Instance.GetCurrentCoinImage().transform.position, 0.2f, rewardCoinNum, 3);
        }
        
        public void BtnCloseClicked()
        {
            Close();
        }

        public void UpdateRemainTm()
        {
            SuperSaleManager.UpdateSuperSale();
            if (SuperSaleManager.IsShowSuperSale())
            {
                // SaleStartTimeStamp is read as DateTime ticks. The remainder is start plus
                // SuperSaleTime seconds minus now: with a 10:00 start and 7200 s, at 11:15 it is
                // 45 minutes and the label reads 00:45:00.
                DateTime startTime = new DateTime(UserData.Instance.GetService().SaleStartTimeStamp);
                long ticks = startTime.AddSeconds(SuperSaleConfig.SuperSaleTime).Ticks - DateTime.Now.Ticks;
                // Once the end time has passed the label keeps its last value until the next
                // update closes the dialog.
                if (ticks > 0)
                {
                    DateTime remainTime = new DateTime(ticks);
                    remainTm.text = string.Format("{0:D2}", remainTime.Hour) + ":" + string.Format("{0:D2}", remainTime.Minute) + ":" + string.Format("{0:D2}", remainTime.Second);
                }
            }
            else
            {
                Debug.Log("close super sale dlg");
                Close();
                // CancelInvoke without arguments stops every pending Invoke on this behaviour,
                // including the repeating UpdateRemainTm.
                CancelInvoke();
            }
        }
    }
}
