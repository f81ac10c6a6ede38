/*
 * The shop's part of the prefabs: ShopDlg (the coin packs, no ads, the sale row), SuperSaleDlg, the
 * reward video dialogs, the loading mask and the message dialog, with their labels and their buttons
 * bound to the dialogs' handlers.
 */
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Content
    {
        /// <summary>
        /// Registers the shop part's prefab factories; ShopDlg and SuperSaleDlg have their own
        /// builders, the rest are built inline. Price labels are taken from the Text child of their
        /// buy button through ShopLabel, so the field the dialog writes to is the text shown on the
        /// button itself. The number of coin rows follows ShopConfig.CoinNum, and each row's button
        /// passes its own index to BtnBuyClicked.
        /// </summary>
        static partial void RegisterShop()
        {
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/ShopDlg", BuildShopDlg);
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/SuperSaleDlg", BuildSuperSaleDlg);
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/RewardVideoDlg", () =>
            {
                // Built with Make rather than Dlg, so it has no title label.
                RewardVideoDlg dlg = Make("RewardVideoDlg").AddComponent<RewardVideoDlg>();
                Label("Info", dlg.transform, "Watch a video for free coins");
                Button("OK", dlg.transform, dlg.BtnOkClicked, "Watch");
                Button("Close", dlg.transform, dlg.BtnCloseClicked, "Close");
                return dlg.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/RewardVideoCoinDlg", () =>
            {
                RewardVideoCoinDlg dlg = Make("RewardVideoCoinDlg").AddComponent<RewardVideoCoinDlg>();
                dlg.rewardNum = Label("RewardNum", dlg.transform);
                Button("OK", dlg.transform, dlg.BtnOkClicked, "OK");
                return dlg.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/MaskDlg", () =>
            {
                MaskDlg mask = Make("MaskDlg").AddComponent<MaskDlg>();
                mask.image = Make("Spinner", mask.transform).AddComponent<Image>();
                Label("Text", mask.transform, "Please wait");
                return mask.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/InfoDlg", () =>
            {
                InfoDlg dlg = Make("InfoDlg").AddComponent<InfoDlg>();
                dlg.titleText = Label("Title", dlg.transform);
                dlg.infoText = Label("Info", dlg.transform);
                // btnText is the OK button's own label, reached through ShopLabel.
                dlg.btnText = ShopLabel(Button("OK", dlg.transform, dlg.Close, "OK"));
                return dlg.gameObject;
            });
        }

        private static GameObject BuildShopDlg()
        {
            ShopDlg dlg = Dlg<ShopDlg>("Shop");
            dlg.itemGroup = Make("Items", dlg.transform).AddComponent<VerticalLayoutGroup>();
            // One coin row per entry of ShopConfig.CoinNum; both Text arrays are sized to match,
            // so row i's amount and price sit at index i.
            int packs = ShopConfig.CoinNum.Length;
            dlg.coinNumTexts = new Text[packs];
            dlg.coinPriceTexts = new Text[packs];
            for (int i = 0; i < packs; i++)
            {
                // A per-iteration copy: each lambda captures its own index, whereas capturing i
                // would give every button the final value packs.
                int index = i;
                dlg.coinNumTexts[i] = Label("Coins" + i, dlg.itemGroup.transform);
                dlg.coinPriceTexts[i] = ShopLabel(Button("Buy" + i, dlg.itemGroup.transform, () => dlg.BtnBuyClicked(index), "-"));
            }
            // No ads goes through the same BtnBuyClicked handler as the coin rows, with the fixed
            // argument 5.
            dlg.noAdItem = Button("NoAds", dlg.itemGroup.transform, () => dlg.BtnBuyClicked(5), "Remove ads $1.99").gameObject;
            dlg.superSaleItem = Make("SuperSale", dlg.itemGroup.transform);
            dlg.superSaleText = Label("SaleCoins", dlg.superSaleItem.transform);
            // The sale row keeps its amount label and its button's price label in separate fields.
            dlg.superSalePrice = ShopLabel(Button("BuySale", dlg.superSaleItem.transform, dlg.BtnSuperSaleClicke, "-"));
            Button("Close", dlg.transform, dlg.CloseShopDlg, "Close");
            return dlg.gameObject;
        }

        private static GameObject BuildSuperSaleDlg()
        {
            SuperSaleDlg dlg = Dlg<SuperSaleDlg>("Super Sale");
            dlg.banner = Make("Banner", dlg.transform);
            dlg.discountText = Label("Discount", dlg.banner.transform);
            dlg.newBieInfo = Label("NewPlayer", dlg.transform, "For new players only");
            dlg.coinText = Label("Coins", dlg.transform);
            dlg.remainTm = Label("RemainTime", dlg.transform);
            dlg.priceText = ShopLabel(Button("Buy", dlg.transform, dlg.BtnBuyClicked, "-"));
            Button("Close", dlg.transform, dlg.BtnCloseClicked, "Close");
            return dlg.gameObject;
        }

        private static Text ShopLabel(Button button)
        {
            // Expects a direct child named Text on the button; Transform.Find returns null when
            // there is none, and the GetComponent call then fails.
            return button.transform.Find("Text").GetComponent<Text>();
        }
    }
}
