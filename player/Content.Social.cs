/*
 * The social part's content: the friend list, inbox and invitation dialogs with the rows they
 * instantiate, the login notice, the logout warning and the two recover dialogs.
 */
using System;
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Content
    {
        /// <summary>
        /// Registers the social dialogs through SocialDialog, which names each prefab path after
        /// the dialog's class and lets a callback add its parts, and the list rows through
        /// SocialRow, which gives every row a background, a profile picture and a Name label before
        /// its own callback. Row buttons get empty handlers here, while the dialogs' own buttons
        /// are bound to their handlers and kept in fields where the dialog refers to them. Toggles
        /// come from SocialToggle and start switched on.
        /// </summary>
        static partial void RegisterSocial()
        {
            SocialDialog<FriendListDlg>("Friends", d =>
            {
                d.slideArea = Make("SlideArea", d.transform);
                Button("SendToAll", d.transform, d.BtnSendToAllFrndsClicked, "Send to all");
                Button("Invite", d.transform, d.BtnInviteFriendsClicked, "Invite");
                Button("Close", d.transform, d.BtnCloseClicked);
            });
            SocialRow("FriendDataItem", row =>
            {
                // Rank picture and rank text are both plain Text labels made inactive at once.
                Label("RankImg", row).gameObject.SetActive(false);
                Label("RankText", row).gameObject.SetActive(false);
                Label("Level", row);
                Button("SendGift", row, () => { }, "Send");
            });

            SocialDialog<InboxDlg>("Inbox", d =>
            {
                d.slideArea = Make("SlideArea", d.transform);
                d.noMsgInfo = Label("NoMessage", d.transform, "No gifts yet").gameObject;
                d.collectAll = Button("CollectAll", d.transform, d.BtnCollectAllClicked, "Collect all").gameObject;
                Button("Close", d.transform, d.BtnCloseClicked);
            });
            // The Reward label is a child of the Collect button, whose handler here does nothing.
            SocialRow("InboxItem", row => Label("Reward", Button("Collect", row, () => { }).transform));

            SocialDialog<InviteFriendsDlg>("Invite friends", d =>
            {
                // The listener is added after SocialToggle has set isOn, so that first switch does
                // not call ToggleAll; afterwards every change, on or off, calls it and the new
                // value is ignored.
                d.selectAll = SocialToggle("SelectAll", d.transform, "All");
                d.selectAll.onValueChanged.AddListener(on => d.ToggleAll());
                d.Scroll = Make("Scroll", d.transform);
                d.slideArea = Make("SlideArea", d.Scroll.transform);
                d.InfoText = Label("InfoText", d.transform, "No friends to invite").gameObject;
                d.BtnSend = Button("Send", d.transform, d.BtnSendInvitationClicked, "Send").gameObject;
                Button("Close", d.transform, d.Close);
            });
            // With a null name the toggle goes on the row object itself and no label is added.
            SocialRow("InvitableFriendItem", row => SocialToggle(null, row, null));

            SocialDialog<LoginNoticeDlg>("Log in to keep your progress safe and play with friends", d =>
            {
                d.firstTimeLoginBonus = Make("FirstTimeLoginBonus", d.transform).AddComponent<Image>();
                d.loginBonusText = Label("LoginBonus", d.firstTimeLoginBonus.transform);
                d.buttonConfirm = Button("Confirm", d.transform, d.BtnConfirm, "OK");
                d.buttonClose = Button("Close", d.transform, d.Close);
            });
            SocialDialog<LogoutWarningDlg>("Log out? Your progress stays on this device", d =>
            {
                Button("Confirm", d.transform, d.BtnConfirmClicked, "Log out");
                Button("Cancel", d.transform, d.BtnCancelClicked, "Cancel");
            });
            SocialDialog<RecoverDlg>("Which progress do you keep?", d =>
            {
                // Each choice button carries its level and coin labels as children.
                Transform cloud = Button("Cloud", d.transform, d.SelectCloud, "Cloud").transform;
                d.cloudLevelText = Label("CloudLevel", cloud);
                d.cloudCoinText = Label("CloudCoins", cloud);
                Transform local = Button("Local", d.transform, d.SelectLocal, "This device").transform;
                d.localLevelText = Label("LocalLevel", local);
                d.localCoinText = Label("LocalCoins", local);
            });
            SocialDialog<ForceRecoverDlg>("Your progress is in the cloud", d =>
            {
                Transform cloud = Button("Cloud", d.transform, d.SelectCloud, "Restore").transform;
                d.cloudLevelText = Label("CloudLevel", cloud);
                d.cloudCoinText = Label("CloudCoins", cloud);
            });
        }

        private static void SocialDialog<T>(string title, Action<T> fill) where T : Dialog
        {
            // The path comes from the class name, e.g. FriendListDlg registers
            // "Prefabs/UI/Dialogs/FriendListDlg".
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/" + typeof(T).Name, () =>
            {
                T dialog = Dlg<T>(title);
                // fill runs on each fresh dialog before it is returned, so the fields it sets are
                // in place on every instance.
                fill(dialog);
                return dialog.gameObject;
            });
        }

        // A list row: its picture and name, then what fill adds; the dialog binds its buttons.
        private static void SocialRow(string name, Action<Transform> fill)
        {
            Engine.RegisterPrefab("Prefabs/UI/Widgets/" + name, () =>
            {
                GameObject row = Make(name);
                row.AddComponent<Image>();
                Make("ProfilePicture", row.transform).AddComponent<Image>();
                Label("Name", row.transform);
                // fill receives the row's transform after the common parts, so its children come
                // after Name.
                fill(row.transform);
                return row;
            });
        }

        // A toggle that starts on (on the parent itself when name is null).
        private static Toggle SocialToggle(string name, Transform parent, string label)
        {
            GameObject go = name == null ? parent.gameObject : Make(name, parent);
            Toggle toggle = go.AddComponent<Toggle>();
            // Toggles start on, so invitable rows and the select-all toggle begin selected.
            toggle.isOn = true;
            if (label != null)
            {
                Label("Text", go.transform, label);
            }
            return toggle;
        }
    }
}
