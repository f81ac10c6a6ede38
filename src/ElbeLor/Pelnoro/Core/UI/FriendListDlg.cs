/*
 * Builds a ranked friend list from FacebookUtilities.sortedFriendsData, with one prefab row for
 * each friend who has a level, and rebuilds it every time the dialog is shown. Each row's
 * GameObject name is set to the friend's ID key, and the other methods find rows by that name.
 * CheckSentFriends disables gift buttons for IDs already in SentFriends, and UpdateMyLevel
 * rewrites the level text on the row that matches the user's own FacebookID. Gift buttons pass the
 * row name to FacebookUtilities.SendGift. The static instance is set in Awake.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace ElbeLor.Pelnoro.Core.UI {
public class FriendListDlg : Dialog
{
	/// <summary>
	/// Holds the most recently awakened dialog and is exposed through Instance.
	/// </summary>
	private static FriendListDlg instance;
	public GameObject slideArea;
	/// <summary>
	/// Holds the rows created by ShowFriendList, which destroys and clears them at the start of
	/// each rebuild; ClearListAfterLogout does the same.
	/// </summary>
	public List<GameObject> friendItemList;

	public FriendListDlg()
	{

	}

	public static FriendListDlg Instance {
		get => instance;
	}

	protected override void Awake()
	{
		base.Awake();
		instance = this;
		friendItemList = new List<GameObject>();
	}

	protected override void Start()
	{
		base.Start();
	}

	public override void Show()
	{
		base.Show();

		ShowFriendList();
	}

	public void ShowFriendList()
	{
		for(int i = 0; i < friendItemList.Count; i ++)
		{
			Destroy(friendItemList[i]);
		}
		friendItemList.Clear ();
		// The content height is reset to zero here and grows by 105 for each row added, so four
		// shown friends give a height of 420.
		slideArea.GetComponent<RectTransform>().sizeDelta = new Vector2(slideArea.GetComponent<RectTransform>().sizeDelta.x, 0);

		List<KeyValuePair<string, Dictionary<string, string>>> sortedList = FacebookUtilities.Instance.sortedFriendsData;
		for(int i = 0; i < sortedList.Count; i ++)
		{
			// Entries with a null or empty level get no row and add no height. The rank still uses
			// i, so if entry 1 is skipped, the next row shown reads rank 3.
			if(sortedList[i].Value["level"] == null || sortedList[i].Value["level"] == string.Empty)
				continue;

            Vector2 size = slideArea.GetComponent<RectTransform>().sizeDelta;

            slideArea.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, size.y + 105);

            GameObject friendListItem = Instantiate(Resources.Load("Prefabs/UI/Widgets/FriendDataItem")) as GameObject;

			// The friend ID becomes the row name, which is the key that CheckSentFriends,
			// UpdateMyLevel and the gift click use.
			friendListItem.name = sortedList[i].Key;
			friendItemList.Add(friendListItem);
			friendListItem.transform.SetParent(slideArea.transform, false);

			Text nameText = friendListItem.transform.Find("Name").GetComponent<Text>();
			Text levelText = friendListItem.transform.Find("Level").GetComponent<Text>();
			Button sendGift = friendListItem.transform.Find("SendGift").GetComponent<Button>();
			// The lambda captures the row and reads its name when clicked, so it sends the gift to
			// that row's friend ID.
			sendGift.onClick.AddListener(() => {BtnSendGiftClicked(friendListItem.name);});
			Image profilePic = friendListItem.transform.Find("ProfilePicture").GetComponent<Image>();

			// The user's own row gets a tinted background and no gift button.
			if(friendListItem.name == UserData.Instance.GetService().FacebookID)
			{
				Image itemImg = friendListItem.GetComponent<Image>();
				itemImg.color = new Color32(0xF0, 0xD7, 0xAA, 0xFF);

				sendGift.gameObject.SetActive(false);
			}

			// Positions 0 to 2 show the medal sprites no1 to no3, and every later position shows i
			// + 1 as text.
			if(i <= 2)
			{
				Image rankImage = friendListItem.transform.Find("RankImg").GetComponent<Image>();
				rankImage.sprite = Resources.Load<Sprite>("Textures/Element2/no" + (i + 1));
				rankImage.gameObject.SetActive(true);
			}
			else
			{
				Text rankText = friendListItem.transform.Find("RankText").GetComponent<Text>();
				rankText.text = (i + 1).ToString();
				rankText.gameObject.SetActive(true);
			}

			// Only the name, picture and level keys are used; any other key in the entry is
			// ignored.
			foreach(KeyValuePair<string, string> pair in sortedList[i].Value)
			{
				if(pair.Key == "name")
				{
					nameText.text = pair.Value;
				}
				else if(pair.Key == "picture")
				{
					Functions.Instance.GetPictureFromUrl(profilePic, pair.Value);
				}
				else if(pair.Key == "level")
				{
					levelText.text = "Level  " + pair.Value;
				}
			}
		}

		// This has to run after the rows exist, because it matches SentFriends against their
		// names.
		CheckSentFriends();
	}

	public void BtnSendGiftClicked(string friendId)
	{
        FacebookUtilities.Instance.SendGift(new List<string>(){friendId});
    }

	/// <summary>
	/// Recipients come from friendsId, not from the displayed rows, minus anyone in SentFriends and
	/// the user's own ID.
	/// </summary>
	public void BtnSendToAllFrndsClicked()
	{
		List<string> recipients = new List<string>();
		for(int i = 0; i < FacebookUtilities.Instance.friendsId.Count; i ++)
		{
			if(!UserData.Instance.GetService().SentFriends.Contains(FacebookUtilities.Instance.friendsId[i]) && FacebookUtilities.Instance.friendsId[i] != UserData.Instance.GetService().FacebookID)
			{
				recipients.Add(FacebookUtilities.Instance.friendsId[i]);
			}
		}

		FacebookUtilities.Instance.SendGift(recipients);
	}

	public void BtnCloseClicked()
	{
		Close();
	}

	/// <summary>
	/// For each sent ID, this disables the first Button found under the matching row, so it is a
	/// nested scan of sent IDs against rows.
	/// </summary>
	public void CheckSentFriends()
	{
		for(int i = 0; i < UserData.Instance.GetService().SentFriends.Count; i ++)
		{
			for(int j = 0; j < friendItemList.Count; j ++)
			{
				if(UserData.Instance.GetService().SentFriends[i] == friendItemList[j].name)
				{
					friendItemList[j].GetComponentInChildren<Button>().interactable = false;
				}
			}
		}
	}

	/// <summary>
	/// Updates only an existing row for the user; it does not rebuild the list, so the displayed
	/// order stays the same.
	/// </summary>
	public void UpdateMyLevel()
	{
		if(friendItemList.Count > 0)
		{
			for(int i = 0; i < friendItemList.Count; i ++)
			{
				if(friendItemList[i].name == UserData.Instance.GetService().FacebookID)
				{
					friendItemList[i].transform.Find("Level").GetComponent<Text>().text = "Level  " + UserData.Instance.GetService().Level;
				}
			}
		}
	}

	public void BtnInviteFriendsClicked()
	{
		DialogManager.Instance.ShowDialog("InviteFriendsDlg");
		Hide();
	}

	/// <summary>
	/// Destroys the rows but leaves slideArea's height as it is; the next ShowFriendList resets
	/// that height.
	/// </summary>
	public void ClearListAfterLogout()
	{
		for(int i = 0; i < friendItemList.Count; i ++)
		{
			Destroy(friendItemList[i]);
		}
		friendItemList.Clear();
	}
}
}
