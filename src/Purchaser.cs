/*
 * In-app purchases through Unity IAP. The products are the coin packs of ShopConfig (indexes 0 to 4),
 * no ads (5) and the three super-sale packs of SuperSaleConfig (6 to 8), as ShopDlg and SuperSaleDlg
 * index them. Prices are in cents. A paid purchase adds its coins, removes ads or ends the super sale,
 * saves and tells the UI; a failed one hides the mask and tells the player.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Both indexes follow the order in which Awake adds items: coin packs, then no_ads, then the
    /// super-sale packs. A change in that order, or in the number of coin packs, shifts them.
    /// </summary>
    private const int NoAdsIndex = 5;
    private const int SuperSaleIndex = 6;
    private const int NoAdsPrice = 199;

    private static Purchaser instance;

    /// <summary>
    /// Awake fills this list. A product's place in it is the index that BuyProduct takes and that
    /// ProcessPurchase branches on.
    /// </summary>
    public List<IAPItem> items = new List<IAPItem>();

    private IStoreController storeController;

    public static Purchaser Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;

        for (int i = 0; i < ShopConfig.CoinNum.Length; i++)
        {
            // The invariant culture keeps '.' as the decimal point on any device. Rounding absorbs
            // float error: for example, "$1.99" gives 1.99 * 100 = 198.99999..., which rounds to
            // 199.
            int cents = (int)Math.Round(float.Parse(ShopConfig.CoinPrice[i].TrimStart('$'), CultureInfo.InvariantCulture) * 100);
            items.Add(new IAPItem { productID = "coins_" + ShopConfig.CoinNum[i], productType = ProductType.Consumable, coinNum = ShopConfig.CoinNum[i], price = cents });
        }
        // This product is non-consumable, so the store keeps track of ownership. Its coinNum is
        // left unset here.
        items.Add(new IAPItem { productID = "no_ads", productType = ProductType.NonConsumable, price = NoAdsPrice });
        for (int i = 0; i < SuperSaleConfig.Sales.Length; i++)
        {
            items.Add(new IAPItem { productID = "super_sale_" + i, productType = ProductType.Consumable, coinNum = SuperSaleConfig.Sales[i]["num"], price = SuperSaleConfig.Sales[i]["price"] });
        }
    }

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (IAPItem item in items)
        {
            builder.AddProduct(item.productID, item.productType);
        }
        // Results arrive later through the IStoreListener callbacks, and OnInitialized stores the
        // controller that BuyProduct needs.
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProduct(int productIndex)
    {
        Debug.Log("buy product " + items[productIndex].productID);
        // The outcome comes back later, in either ProcessPurchase or OnPurchaseFailed.
        storeController.InitiatePurchase(storeController.products.WithID(items[productIndex].productID));
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("purchasing initialized");
        storeController = controller;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Maps the store's product id back to its list index, which picks the branch below.
        int index = items.FindIndex(item => item.productID == e.purchasedProduct.definition.id);
        Debug.Log("purchase done " + items[index].productID);
        UserDataStruct data = UserData.Instance.GetService();
        // Runs for every product, the no-ads one included.
        data.Coin += items[index].coinNum;
        if (index == NoAdsIndex)
        {
            data.RemoveAdPurchased = true;
            ElbeLorAdManager.Instance.HideBanner();
        }
        else if (index >= SuperSaleIndex)
        {
            data.FreshManSalePurchased = true;
            // Clears the sale's start time and starts its cooldown from now, in DateTime ticks.
            data.SaleStartTimeStamp = 0;
            data.SaleCDStartTimeStamp = DateTime.Now.Ticks;
            ShopDlg.Instance.CheckSuperSale();
        }
        // Adds the price in cents to the running total of money spent.
        data.MoneySpend += items[index].price;
        UserData.Instance.Save();
        EventManager.Instance.TriggerEvent(Constants.UserDataChanged);
        MaskDlg.Instance.Disable();
        // Complete tells Unity IAP that the purchase is handled, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("purchase failed " + product.definition.id + " " + reason);
        // Hides the mask before the message, as a completed purchase does.
        MaskDlg.Instance.Disable();
        InfoDlg.Instance.Show("Purchase failed", "The purchase did not go through.");
    }
}
