/*
 * Builds a scrolling list of achievement rows from AchievementManager's current entries and sorts
 * them so the most complete come first; each row's progress comes from a UserData counter. Opening
 * the dialog or calling RefreshUI destroys the old rows, then ShowProgressAchievement, CreateItem
 * and UpdateItemData rebuild them. Claiming a finished row starts a chain of iTween animations,
 * and their completion callbacks are looked up by method name on this dialog. The row then shows
 * the next achievement of the same type in place, collapses and reappears at the bottom, or
 * collapses away. The rows list and the achievements snapshot stay alive between refreshes.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;
using Functions = ElbeLor.Pelnoro.Core.Functions;

namespace ElbeLor.Pelnoro.Core.UI {
	public class AchievementDlg : Dialog {
    /// <summary>
    /// Row GameObjects created by the last refresh, kept so the next refresh can destroy them.
    /// </summary>
    private List<GameObject> items;
    /// <summary>
    /// Snapshot of achievement id to info fields; ShowProgressAchievement adds computed PROGRESS
    /// and PERCENT entries to each info dictionary.
    /// </summary>
    private List<KeyValuePair<string, Dictionary<string, string>>> achievements;

    public GameObject slideArea;
    private static AchievementDlg instance;

    public AchievementDlg() {
    }

    public static AchievementDlg Instance {
      get { return instance; }
    }

    protected override void Awake() {
      base.Awake();
      // A single static reference is kept; the last dialog to wake wins.
      instance = this;
      // init
      this.items = new List<GameObject>();
      // An initial snapshot is taken here because the first ShowProgressAchievement walks this
      // list before replacing it, and a null list would throw.
      this.achievements = AchievementManager.Instance.CurrentAchievementInfos.ToList();
    }

    protected override void Start() {
      base.Start();
    }

    void OnEnable() {
      RefreshUI();
      // The first opening sets the tutorial flag, so later openings skip this branch.
      if (!UserData.Instance.GetService ().AchievementTutorial) {
				UserData.Instance.GetService ().AchievementTutorial = true;
				MainSceneUIManager.Instance.CheckAchievement ();
      }
    }

    public override void Show() {
      base.Show();
    }

    public void RefreshUI() {
      // Destroy only takes effect at the end of the frame, so the old rows vanish when the new
      // ones appear.
      for (int i = 0; i < items.Count; ++i) {
        Destroy(items[i]);
      }
      items.Clear();

      ShowProgressAchievement();
			MainSceneUIManager.Instance.CheckAchievement ();
    }

    public void ShowProgressAchievement() { 
      // Dictionary.Add throws when a key already exists. The refreshed list may hold these same
      // dictionaries, so PROGRESS and PERCENT from the last pass are removed first.
      foreach (var pair in achievements) {
        pair.Value.Remove("PROGRESS");
        pair.Value.Remove("PERCENT");
      }
      achievements = AchievementManager.Instance.CurrentAchievementInfos.ToList();
      Debug.Log("Show Achievement Progress");
      if(achievements == null ||  achievements.Count == 0 )
        return;

			// calculate and sort achievements according to percentage   
      for (int i = 0; i < achievements.Count; i++) {
        int progress = 0;
        float percent = 0.0f;
				int goal = int.Parse (achievements [i].Value ["GOAL_NUM"]);

				progress = GetProgress (achievements [i].Value ["TYPE"]);

				// The ratio is clamped so overachieving shows as full. For example, progress 25
				// against goal 10 gives 2.5, which clamps to 1.0.
				percent = Mathf.Clamp ((float)progress / goal, 0.0f, 1.0f);
				achievements[i].Value.Add ("PROGRESS", progress.ToString());
				Debug.Log ("Percent is: " + percent.ToString ());
				achievements[i].Value.Add ("PERCENT", percent.ToString());
      }
      // The parameters are swapped, so the sort is descending by percent: 1.0 sorts before 0.4.
      // PERCENT is stored as a string and parsed back for the comparison.
      achievements.Sort((pair2, pair1) => {
				return (float.Parse (pair1.Value ["PERCENT"])).CompareTo (float.Parse(pair2.Value ["PERCENT"]));
      });

      // update size & reset position of slideArea 
			slideArea.GetComponent<RectTransform> ().sizeDelta =  new Vector2(slideArea.GetComponent<RectTransform> ().sizeDelta.x, 
																																			 		125 * achievements.Count);
      // Resizing the content to 125 per row (8 rows give 1000) and zeroing y scrolls the list back
      // to the top.
      slideArea.transform.localPosition = new Vector3(slideArea.transform.localPosition.x, 0, slideArea.transform.localPosition.z);
      // re-create items
      foreach (var pair in achievements) {
        GameObject item = CreateItem(pair);
        item.name = pair.Key;
        item.transform.SetParent(slideArea.transform, false);
        items.Add(item);
      }
    }

    private GameObject CreateItem(KeyValuePair<string, Dictionary<string, string>> achievement) {
      // The row view is instantiated from the AchievementItem prefab. Its child names Body, Icon,
      // ProgressBar, Reward and Claimed are looked up in UpdateItemData and must exist.
      GameObject go = Instantiate(Resources.Load("Prefabs/UI/Widgets/AchievementItem")) as GameObject;

      // init item view
      UpdateItemData(go, achievement.Key, achievement.Value);

      return go;
    }

    /// <summary>
    /// Fills a row from its info fields and wires the claim button. The same row object is passed
    /// through here again when it is reused for the next achievement.
    /// </summary>
    private void UpdateItemData(GameObject item, string key, Dictionary<string, string> info) {
      GameObject body = item.transform.Find("Body").gameObject;
      Text title = body.transform.Find("Name").GetComponent<Text>();
      Text description = body.transform.Find("Description").GetComponent<Text>();

      Image icon = body.transform.Find("Icon").GetComponent<Image>();
      Text level = icon.transform.Find("Level").GetComponent<Text>();
      GameObject done = icon.transform.Find("Done").gameObject;

      GameObject progressBar = body.transform.Find("ProgressBar").gameObject;
      Text progressText = progressBar.transform.Find("ProgressText").GetComponent<Text>();
      Image progress = progressBar.transform.Find("Fill").GetComponent<Image>();

      GameObject reward = body.transform.Find("Reward").gameObject;
      GameObject claimed = body.transform.Find("Claimed").gameObject;

      // init data
      claimed.GetComponent<Image>().fillAmount = 0;
      // The scale is restored because MoveItem shrinks the reward to zero when a claim is made. A
      // reused row would otherwise keep an invisible button.
      reward.transform.localScale = new Vector3(1, 1, 1);
      Button claimBtn = reward.GetComponent<Button>();
      Text rewardNum = reward.transform.Find("RewardNum").GetComponent<Text>();
      // Only level achievements show their goal number on the icon.
      if (info["TYPE"] == Constants.TypeLevel.ToString()) {
        level.text = info["GOAL_NUM"];
      }
      title.text = info["NAME"];
      description.text = info["DESCRIPTION"];
      rewardNum.text = "+" + info["REWARD_NUM"];
      icon.sprite = Resources.Load<Sprite>(info["ICON"]);
      icon.SetNativeSize();
			// Progress is read live here rather than from the PROGRESS entry, so rows rebuilt by
			// animation callbacks also see current counters.
			int currProgress = GetProgress(info ["TYPE"]);
			int goal = int.Parse(info ["GOAL_NUM"]);
			progressText.text = currProgress + "/" + info ["GOAL_NUM"];
			progress.fillAmount = (float)currProgress / goal;
			if (currProgress >= goal) {
        // completed
				reward.GetComponent<Image>().raycastTarget = true;
				reward.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        done.SetActive(true);
        // Clearing old listeners keeps a reused row from firing the claim handler of the
        // achievement it used to show.
        claimBtn.onClick.RemoveAllListeners();
        claimBtn.onClick.AddListener(delegate () {
          AudioManager.Instance.PlayAudioEffect("daily_discount");
          // Raycasts are turned off right away so a second tap during the animation cannot claim
          // again.
          reward.GetComponent<Image>().raycastTarget = false;
					AchievementManager.Instance.ClaimAchievement (key);
					TopCanvasManager.Instance.ShowRewardCoin (reward.transform.position, Functions.Instance.GetCurrentCoinImage ().transform.position, 0.6f, 
					                                         int.Parse (info ["REWARD_NUM"]), 3);
					// Update this item
					string callback = string.Empty;
					// Achievement ids must be integer strings, and the next tier is the id plus
					// one.
					string nextKey = (int.Parse(key) + 1).ToString();
          // The callback is picked by comparing with the next tier. For example, with progress
          // 120, a next tier of the same type with goal 100 is already met, so it is shown in
          // place. With goal 150 the row collapses and moves to the bottom. Another type, or no
          // next entry, collapses the row away.
          if (AchievementManager.Instance.CurrentAchievementInfos.TryGetValue(nextKey, out var  nextAchievement)) {
            // get next achievement
						if (nextAchievement ["TYPE"] == info ["TYPE"]) {
							int nextGoal = int.Parse(AchievementManager.Instance.CurrentAchievementInfos[nextKey]["GOAL_NUM"]);
							if (currProgress >= nextGoal) {
								// move to next in place
								callback = "GetNextAchievement";
							} else {
								// move to bottom
								callback = "StretchAndMove";
							}
						} else {
							callback = "StretchItem";
						}
					} else {
						// Stretch to disappear
						callback = "StretchItem";
					}
          
					// The animation runs on the row's Body; the callback then gets the whole row
					// through Body's parent.
					MoveItem (body, callback);
					MainSceneUIManager.Instance.CheckAchievement ();
        });
      } else {
        reward.GetComponent<Image>().raycastTarget = false;
				reward.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        done.SetActive(false);
      }
    }

		/// <summary>
		/// Maps an achievement type string to its UserData counter; level progress is the current
		/// Level minus one. An unknown type logs an error and returns 0.
		/// </summary>
		private int GetProgress(string type) {
			int progress = 0;
			if (type == Constants.TypeLevel.ToString ()) {
				progress = UserData.Instance.GetService ().Level - 1;
     		Debug.Log ("Level progress is: " + progress);
			} else if (type == Constants.TypeHintUsed.ToString ()) {
				progress = UserData.Instance.GetService ().HintUsed;
				Debug.Log ("Hint progress is: " + progress);
			} else if (type == Constants.TypeWordFound.ToString ()) {
				progress = UserData.Instance.GetService ().WordsFound;
				Debug.Log ("Word progress is: " + progress);
			} else if (type == Constants.TypeExtraWordFound.ToString ()) {
				progress = UserData.Instance.GetService ().ExtraWordsFound;
				Debug.Log ("Extra word progress is: " + progress);
			} else if (type == Constants.TypeCoinWordFound.ToString ()) {
				progress = UserData.Instance.GetService ().CoinWordsFound;
				Debug.Log ("Coin word progress is: " + progress);
			} else if (type == Constants.TypeConsecutiveLogin.ToString ()) {
				progress = UserData.Instance.GetService ().ConsecutiveLogin;
				Debug.Log ("Login progress is: " + progress);
			} else if (type == Constants.TypeFriendInvited.ToString ()) {
				progress = UserData.Instance.GetService ().FriendsInvited;
				Debug.Log ("Friends invitation progress is: " + progress);
			} else if (type == Constants.TypeGiftSent.ToString ()) {
				progress = UserData.Instance.GetService ().GiftsSent;
				Debug.Log ("Gift sent progress is: " + progress);
			} else {
				Debug.LogError ("Undefined achievement type.");
			}
			return progress;
		}

		/// <summary>
		/// The reward shrinks over 0.2s while Claimed fills over 2s. After a 0.7s delay, Body
		/// shifts 10 units right over 0.5s. When that finishes, iTween calls the named callback on
		/// this dialog with the row, or with a table holding the row and its id.
		/// </summary>
		private void MoveItem(GameObject go, string callback) {
			GameObject claimed = go.transform.Find ("Claimed").gameObject;
			GameObject reward = go.transform.Find ("Reward").gameObject;
			claimed.GetComponent<Image> ().fillAmount = 0.0f;
			iTween.ScaleTo (reward, Vector3.zero, 0.2f);
			Functions.Instance.FillTo (claimed, 1.0f, 2f, 0f, false);
			Hashtable args = new Hashtable();
			args.Add ("x", 10);
			args.Add ("time", 0.5f);
			args.Add ("easeType", iTween.EaseType.linear);
			args.Add ("delay", 0.7f);
			args.Add ("oncomplete", callback);
			if (callback == "StretchItem") {
				args.Add ("oncompletetarget", this.gameObject);
				args.Add ("oncompleteparams", go.transform.parent.gameObject);
			} else if (callback == "GetNextAchievement") {
				Hashtable args1 = new Hashtable ();
				args1.Add ("gameObject", go.transform.parent.gameObject);
				// The row's name holds its achievement id; CreateItem and the reuse callbacks set
				// it that way.
				args1.Add ("currId", (go.transform.parent.gameObject).name);
				args.Add ("oncompletetarget", this.gameObject);
				args.Add ("oncompleteparams", args1);
			} else if (callback == "StretchAndMove") {
				args.Add ("oncompletetarget", this.gameObject);
				args.Add ("oncompleteparams", go.transform.parent.gameObject);
			}
			iTween.MoveBy (go, args);	
		}

		/// <summary>
		/// The click handler only picks this callback after finding the next id, so the lookup
		/// below is expected to succeed.
		/// </summary>
		private void GetNextAchievement(Hashtable args) {
			// get params
			GameObject go = (GameObject)args ["gameObject"];
			string currId = args ["currId"].ToString ();
			string nextId = (int.Parse(currId) + 1).ToString();

			// update info
			go.name = nextId;
			GameObject body = go.transform.Find("Body").gameObject;
      // Body is parked off to the left at x -1000 so it can slide back to local x 0.
      body.transform.localPosition = new Vector3(-1000, 0, 0);

      UpdateItemData (go, nextId, AchievementManager.Instance.CurrentAchievementInfos[nextId]);

			// move into
			Hashtable args1 = new Hashtable ();
			args1.Add ("x", 0);
			args1.Add ("islocal", true);
			args1.Add ("time", 0.5f);
			args1.Add ("easeType", iTween.EaseType.linear);
			iTween.MoveTo (body, args1);
		}

		/// <summary>
		/// The tween runs from 120 down to 0 over 0.2s and reports each value to the update
		/// callback named Stretch. The content height also drops by one 125 row step. The row is
		/// not destroyed or removed from items.
		/// </summary>
		private void StretchItem(GameObject go) {
			Hashtable args = new Hashtable ();
      args.Add("from", 120);
			args.Add ("to", 0);
			args.Add ("ontarget", go);
			args.Add ("onupdate", "Stretch");
			args.Add ("time", 0.2f);
			args.Add ("easeType", iTween.EaseType.linear);
			iTween.ValueTo (go, args);

			// update project size
      RectTransform parentRect = slideArea.GetComponent<RectTransform>();
			slideArea.GetComponent<RectTransform> ().sizeDelta = new Vector2(parentRect.sizeDelta.x, parentRect.sizeDelta.y - 125);
		}

		/// <summary>
		/// This uses the same 120 to 0 tween as StretchItem, but the content height is left alone
		/// because the row comes back at the bottom. The row and its id are passed on to
		/// MoveItemToBottom.
		/// </summary>
		private void StretchAndMove(GameObject go) {
			Hashtable args = new Hashtable ();
      args.Add("from", 120);
      args.Add ("to", 0);
			args.Add ("ontarget", go);
			args.Add ("onupdate", "Stretch");
			args.Add ("time", 0.2f);
			args.Add ("easeType", iTween.EaseType.linear);
			args.Add ("oncomplete", "MoveItemToBottom");
			args.Add ("oncompletetarget", this.gameObject);
			Hashtable args1 = new Hashtable ();
			args1.Add ("gameObject", go);
			args1.Add ("currId", go.name);
			args.Add ("oncompleteparams", args1);
			iTween.ValueTo (go, args);			
		}

		private void MoveItemToBottom(Hashtable args) {
			GameObject go = (GameObject)args ["gameObject"];
			string nextId = (int.Parse(args ["currId"].ToString ()) + 1).ToString();
			// The row is renamed to the next id so a later claim on it steps from the right tier.
			go.name = nextId;
			// move itemView to the bottom
			go.transform.SetAsLastSibling();
			// init item view
			UpdateItemData(go, nextId, AchievementManager.Instance.CurrentAchievementInfos[nextId]);
			GameObject body = go.transform.Find ("Body").gameObject;
			body.transform.localPosition = new Vector3 (-1000, 0, 0);
			// update project size
      go.GetComponent<RectTransform>().sizeDelta = new Vector2(575, 120);
      // move into
      Hashtable args1 = new Hashtable ();
			args1.Add ("x", 0);
			args1.Add ("time", 0.5f);
			args1.Add ("easeType", iTween.EaseType.linear);
			args1.Add ("islocal", true);
			iTween.MoveTo (body, args1);
		}
	}
}
