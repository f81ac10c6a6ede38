/*
 * The content of the daily spin, the achievements, the welcome-back reward and the two update
 * dialogs: their buttons bound to the dialogs' handlers, their fixed labels, and the two widgets
 * whose children the code looks up by name. Other fields get the engine's blank placeholders.
 */
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Content
    {
        static partial void RegisterSpinAndAchievements()
        {
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/DailySpinDlg", () =>
            {
                DailySpinDlg spin = Make("DailySpinDlg").AddComponent<DailySpinDlg>();
                // The press step is chosen by this object's name, Spin then Claim.
                spin.button = Button("Spin", spin.transform, spin.BtnClicked, "Spin").gameObject;
                spin.close = Button("Close", spin.transform, spin.CloseBtnClicked).gameObject;
                spin.bgLight = Make("bgLight", spin.transform);
                spin.congrats = Label("congrats", spin.transform, "Congratulations!").gameObject;
                spin.info = Label("info", spin.transform).gameObject;
                spin.bgLight.SetActive(false);
                spin.congrats.SetActive(false);
                spin.info.SetActive(false);
                return spin.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Widgets/RouletteRewardItem", () =>
            {
                GameObject item = Make("RouletteRewardItem");
                item.AddComponent<Image>();
                // The first child is the slot's frame, hidden on the winner.
                Make("Frame", item.transform).AddComponent<Image>();
                Label("CoinRewardNum", item.transform);
                Label("DiscountNum", item.transform);
                Label("HintRewardTime", item.transform, "1 hour");
                return item;
            });

            Engine.RegisterPrefab("Prefabs/UI/Dialogs/AchievementDlg", () =>
            {
                AchievementDlg achievements = Make("AchievementDlg").AddComponent<AchievementDlg>();
                Button("Close", achievements.transform, achievements.Close, "Close");
                return achievements.gameObject;
            });
            // The children (Body, its Name, Icon, ProgressBar, Reward...) are the blank ones found by name.
            Engine.RegisterPrefab("Prefabs/UI/Widgets/AchievementItem", () => Make("AchievementItem").AddComponent<StretchItem>().gameObject);

            Engine.RegisterPrefab("Prefabs/UI/Dialogs/WelcomeBackDlg", () =>
            {
                WelcomeBackDlg welcome = Dlg<WelcomeBackDlg>("Welcome back!");
                welcome.btnOk = Button("Ok", welcome.transform, welcome.BtnOkClicked, "Collect").gameObject;
                welcome.btnClose = Button("Close", welcome.transform, welcome.Close).gameObject;
                return welcome.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/UpdateDlg", () =>
            {
                UpdateDlg update = Dlg<UpdateDlg>("A new version is ready");
                Button("Update", update.transform, update.BtnUpdateClicked, "Update");
                update.closeBtn = Button("Later", update.transform, update.BtnCancelClicked, "Later").gameObject;
                return update.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/RewardUpdateDlg", () =>
            {
                RewardUpdateDlg reward = Dlg<RewardUpdateDlg>("Thanks for updating!");
                reward.btnOk = Button("Ok", reward.transform, reward.BtnOkClicked, "Collect").gameObject;
                reward.btnClose = Button("Close", reward.transform, reward.Close).gameObject;
                return reward.gameObject;
            });
        }
    }
}
