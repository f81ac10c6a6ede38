/*
 * Coin shop dialog. Awake fills each amount and price label from ShopConfig by array position.
 * Show adjusts the layout per platform and shows or hides the super-sale row. Buy buttons mask the
 * screen and request the product 0.4 s later. CloseShopDlg offers a reward video instead of
 * closing when nothing was bought and an ad is loaded.
 */
using Facebook.Unity;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core;

public class ShopDlg : Dialog
{
    public Text[] coinNumTexts;
    public Text[] coinPriceTexts;

    public GameObject superSaleItem;
    public Text superSaleText;
    public Text superSalePrice;
    public GameObject background;
    public GameObject noAdItem;
    public VerticalLayoutGroup itemGroup;

    /// <summary>
    /// Reset in Show and set only once a purchase request has been sent; CloseShopDlg reads it to
    /// decide on the video offer.
    /// </summary>
    private bool buyBtnClicked;

    public static ShopDlg instance;
    private static Timer.Task scheduledTask;
    /// <summary>
    /// Background sizes: 820 tall without the super-sale row, 900 with it, chosen in
    /// CheckSuperSale.
    /// </summary>
    private Vector2 oriSize = new Vector2(628,820);
    private Vector2 bigSize = new Vector2(628,900);

    public static ShopDlg Instance
    {
        get
        {
            return instance;
        }
    }

    protected override void Awake()
    {
        instance = this;
        int coinNumIndex = 0;
        // Label i gets CoinNum[i], so ShopConfig.CoinNum must have at least as many entries as
        // coinNumTexts or the indexing throws; the price loop below has the same rule.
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

	    // On iPhone and macOS players the remove-ads item is hidden and item spacing widens from
	    // 12 to 30 to fill the gap.
	    if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
	    {
            noAdItem.SetActive(false);
	        itemGroup.spacing = 30f;
	    }
	    else
	    {
            noAdItem.SetActive(true);
            itemGroup.spacing = 12f;
        }
        
        // Reset on every Show so the video offer in CloseShopDlg depends only on this visit.
        buyBtnClicked = false;

        CheckSuperSale();

    }

    public void BtnBuyClicked(int index)
    {
        MaskDlg.Instance.gameObject.SetActive(true);
        // buyBtnClicked is set inside the delayed callback, so closing within 0.4 s of a tap still
        // counts as nothing bought.
        Timer.Schedule(this, 0.4f, () => {
            Debug.Log("purchase product index " + index);
            Purchaser.Instance.BuyProduct(index);
            buyBtnClicked = true;
        });
    }

    public void BtnSuperSaleClicke()
    {
        MaskDlg.Instance.gameObject.SetActive(true);
        Timer.Schedule(this, 0.4f, () =>
        {
            // Uses the same type + 6 product mapping as SuperSaleDlg.BtnBuyClicked.
            Purchaser.Instance.BuyProduct(UserData.Instance.GetService().SuperSaleType + 6);
            buyBtnClicked = true;
        });
    }



    void Update()
    {

        // Escape, which is also the Android back button, closes directly and skips the video offer
        // in CloseShopDlg.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AudioManager.Instance.PlayAudioEffect("button_click");
            Close();
        }
    }

    public void CheckSuperSale()
    {
        // The row appears only if the sale is active and SuperSaleDlg has already been shown once.
        if (SuperSaleManager.IsShowSuperSale() && UserData.Instance.GetService().FirstTimeSuperSaleShown)
        {
            superSaleItem.SetActive(true);
            superSaleText.text = SuperSaleConfig.Sales[UserData.Instance.GetService().SuperSaleType]["num"].ToString();
            superSalePrice.text = "$" + (SuperSaleConfig.Sales[UserData.Instance.GetService().SuperSaleType]["price"] / 100f).ToString();

            background.GetComponent<RectTransform>().sizeDelta = bigSize;
        }
        else
        {
            superSaleItem.SetActive(false);
            background.GetComponent<RectTransform>().sizeDelta = oriSize;
        }

    }

    public void CloseShopDlg()
    {
        if (!buyBtnClicked && ElbeLorAdManager.Instance.IsRewardVideoLoaded())
        {
            DialogManager.Instance.ShowDialog("RewardVideoDlg");
            // Hide rather than Close while the reward video dialog takes over.
            Hide();   
        }
        else
        {
            Close();
        }
    }

}
