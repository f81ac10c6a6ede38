/*
 * Reduced coin shop without the super-sale row or platform layout switch. Awake fills amount and
 * price labels from ShopConfig by position, and Show resets the purchase flag. Buy buttons mask
 * the screen and request the product 0.4 s later. CloseShopDlg offers a reward video when nothing
 * was bought and one is loaded.
 */
using Facebook.Unity;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine;
using UnityEngine.UI;

public class ShopDlg_IOS : Dialog
{
    public Text[] coinNumTexts;
    public Text[] coinPriceTexts;
    
    private bool buyBtnClicked;

    public static ShopDlg_IOS instance;

    public static ShopDlg_IOS Instance
    {
        get
        {
            return instance;
        }
    }

    protected override void Awake()
    {
        instance = this;
        // Label i gets ShopConfig entry i, so both config arrays must be at least as long as their
        // label arrays.
        int coinNumIndex = 0;
        foreach (Text coinNumText in coinNumTexts)
        {
            coinNumText.text = ShopConfig.CoinNum[coinNumIndex].ToString();
            coinNumIndex++;
        }


        coinNumIndex = 0;
        foreach (Text coinPriceText in coinPriceTexts)
        {
            coinPriceText.text = ShopConfig.CoinPrice[coinNumIndex];
            coinNumIndex++;
        }
    }

    protected override void Start () {
        base.Start();
    }

	public override void Show () {
        base.Show();

        buyBtnClicked = false;
        
    }

    public void BtnBuyClicked(int index)
    {
        MaskDlg.Instance.gameObject.SetActive(true);
        Timer.Schedule(this, 0.4f, () => {
            Debug.Log("purchase product index " + index);
            Purchaser.Instance.BuyProduct(index);
            // Set only when the delayed request actually runs, 0.4 s after the tap.
            buyBtnClicked = true;
        });
    }

    void Update()
    {

        // Escape closes directly, skipping the reward video offer in CloseShopDlg.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AudioManager.Instance.PlayAudioEffect("button_click");
            Close();
        }
    }

    public void CloseShopDlg()
    {
        // No purchase this visit and a loaded video means the reward video dialog is shown and the
        // shop is hidden; otherwise the shop simply closes.
        if (!buyBtnClicked && ElbeLorAdManager.Instance.IsRewardVideoLoaded())
        {
            DialogManager.Instance.ShowDialog("RewardVideoDlg");
            Hide();   
        }
        else
        {
            Close();
        }
    }

}
