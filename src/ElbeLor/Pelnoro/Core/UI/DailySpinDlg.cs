/*
 * Runs the once-a-day prize wheel. Awake builds one wheel item per configured reward. The first
 * press of the button draws a weighted reward, spins the wheel so that item stops under the
 * pointer, and fades everything but the winner. The button is then renamed to Claim, and a second
 * press either flies coins to the counter or stores a timed hint discount. The button's GameObject
 * name decides which step a press runs, and rewardIndex carries the draw from the spin to the
 * claim. A coin claim ends when the CoinFlyComplete event arrives, which closes this dialog and
 * asks for a fresh copy; a discount claim closes it and asks for one at once.
 */
using ElbeLor.Pelnoro.Conf;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

namespace ElbeLor.Pelnoro.Core.UI
{
	public class DailySpinDlg : Dialog
	{
		public GameObject roulette;
		public GameObject rouletteBg;
		public GameObject button;
		public GameObject pointer;
		public GameObject bgLight;
		public GameObject mask;
		public GameObject close;
		public GameObject congrats;
		public GameObject info;
		public Text[] rewardNum;

		/// <summary>
		/// The live instance; each Awake overwrites it with the newest copy.
		/// </summary>
		private static DailySpinDlg instance;
		private UnityEngine.Events.UnityAction eventListener = null;
		/// <summary>
		/// Set by the spin step and read by _ShowReward and the claim step. It is also used as a
		/// position in DailySpinConfig.Rewards, so it only matches the drawn entry while each
		/// entry's "index" equals its position.
		/// </summary>
		private int rewardIndex = 0;

		public static DailySpinDlg Instance
		{
			get { return instance; }
		}

		protected override void Awake()
		{
			rewardIndex = 0;
			base.Awake();
			instance = this;
			// Kept in a field so OnDestroy can remove the same delegate. The subscription lasts
			// for the object's whole life, not only while the dialog is shown.
			eventListener = new UnityEngine.Events.UnityAction(ShowCoinCallBack);
			EventManager.Instance.StartListening(Constants.CoinFlyComplete, eventListener);
			Functions.Instance.LoopRotate(bgLight, 24f);

			InitRewards();
		}

		private void InitRewards()
		{
			for (int i = 0; i < DailySpinConfig.Rewards.Length; ++i)
			{
				int index = DailySpinConfig.Rewards[i]["index"];
				GameObject reward = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Widgets/RouletteRewardItem"));
				// Passing false keeps the prefab's local layout, so the localPosition below is
				// measured in wheel space.
				reward.transform.SetParent(roulette.transform, false);
				reward.transform.localPosition = DailySpinConfig.RoulettePos[index];
				Quaternion qua = new Quaternion();
				// Counter-rotates the item by its slot angle. Spin turns the wheel to that same
				// angle less whole turns, so the winning item ends with a net rotation of a
				// multiple of 360 degrees.
				qua.eulerAngles = new Vector3(0, 0, 360f - DailySpinConfig.RouletteAngles[index]);
				reward.transform.localRotation = qua;
				// Items are named index + 1; _ShowReward and the claim step find the winner by
				// this name.
				reward.name = (index + 1).ToString();
				Text rewardCoinNum = reward.transform.Find("CoinRewardNum").GetComponent<Text>();
				Text rewardPriceNum = reward.transform.Find("DiscountNum").GetComponent<Text>();
				GameObject time = reward.transform.Find("HintRewardTime").gameObject;

				if (DailySpinConfig.Rewards[i]["type"] == DailySpinConfig.SpinRewardCoin)
				{
					rewardCoinNum.gameObject.SetActive(true);
					rewardPriceNum.gameObject.SetActive(false);
					time.gameObject.SetActive(false);
					rewardCoinNum.text = "x" + DailySpinConfig.Rewards[i]["num"];
					reward.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Element2/RouletteCoinIcon");
				}
				else
				{
					rewardCoinNum.gameObject.SetActive(false);
					rewardPriceNum.gameObject.SetActive(true);
					time.gameObject.SetActive(true);
					// Shows the discounted hint price. For example, num 25 with a hint price of 60
					// gives (100 - 25) / 100 * 60 = 45.
					rewardPriceNum.text = ((100 - DailySpinConfig.Rewards[i]["num"]) / 100f * GameConfig.Prices[GameConfig.HintPrice]).ToString();
				}

				reward.GetComponent<Image>().SetNativeSize();
				Vector2 temp = reward.GetComponent<RectTransform>().sizeDelta;
				// Starts from the sprite's native size, then shrinks both axes by 1.85.
				reward.GetComponent<RectTransform>().sizeDelta = new Vector2(temp.x / 1.85f, temp.y / 1.85f);
			}
		}

		public void BtnClicked()
		{
			// "Spin" until ChangeBtnName renames the button to "Claim" once the reward has been
			// shown.
			if (button.name == "Spin")
			{
				int runningTotal = 0;
				int sWeight = 0;
				float rewardAngle = 0f;
				AudioManager.Instance.PlayAudioEffect("daily_bonus");//only play when spin button is pressed
				Dictionary<string, int>[] availableRewards;
				// Below level 50 the pool holds only coin entries.
				if (UserData.Instance.GetService().Level < 50) // if it is early game, you always obtain gold coins
				{
					List<Dictionary<string, int>> tempStorage = new List<Dictionary<string, int>>();
					for (int i = 0; i < DailySpinConfig.Rewards.Length; ++i)
					{
						if (DailySpinConfig.Rewards[i]["type"] == DailySpinConfig.SpinRewardCoin)
						{
							tempStorage.Add(DailySpinConfig.Rewards[i]);
						}
					}
					availableRewards = tempStorage.ToArray();
				}
				else if (UserData.Instance.GetService().HintDiscountAmount != 0) // if there is a valid discount, only coins or the same discount can be won
				{
					Debug.Log("Current discount is: " + UserData.Instance.GetService().HintDiscountAmount);
					// With a discount already active, the pool is every coin entry plus the
					// discount entries of that same amount, so a different discount can't be
					// drawn.
					List<Dictionary<string, int>> tempRewards = new List<Dictionary<string, int>>();
					for (int j = 0; j < DailySpinConfig.Rewards.Length; ++j)
					{
						if (DailySpinConfig.Rewards[j]["type"] == DailySpinConfig.SpinRewardHintDiscount && DailySpinConfig.Rewards[j]["num"] == UserData.Instance.GetService().HintDiscountAmount
							|| DailySpinConfig.Rewards[j]["type"] == DailySpinConfig.SpinRewardCoin)
						{
							tempRewards.Add(DailySpinConfig.Rewards[j]);
						}
					}
					availableRewards = tempRewards.ToArray();
				}
				else
				{
					// Otherwise the whole configured table is the pool.
					availableRewards = DailySpinConfig.Rewards;
				}

				for (int n = 0; n < availableRewards.Length; ++n)
				{
					sWeight += availableRewards[n]["weight"];
				}

				// Integer Range excludes its maximum, so the draw is a whole number from 1 to
				// sWeight inclusive.
				float draw = UnityEngine.Random.Range(1, sWeight + 1);

				// Each entry owns the band (previousTotal, runningTotal] of running weight totals. For
				// example, weights 10, 30 and 60 give sWeight 100. A draw of 35 misses (0,10] and lands
				// in (10,40], which picks the second entry.
				for (int i = 0; i < availableRewards.Length; ++i)
				{
					int previousTotal = runningTotal;
					runningTotal += availableRewards[i]["weight"];
					if (draw > previousTotal && draw <= runningTotal)
					{
						rewardIndex = availableRewards[i]["index"];
						rewardAngle = DailySpinConfig.RouletteAngles[rewardIndex];
						Debug.Log("The reward type is: " + availableRewards[i]["type"] +
							" ,reward amount is:" + availableRewards[i]["num"] + " ,reward weight is: " + availableRewards[i]["weight"]);
						runningTotal = 0;
						break;
					}
				}
				// With an empty pool sWeight is 0 and no band matches, so the wheel turns to angle
				// 0 and rewardIndex keeps its old value.
				Spin(rewardAngle);
			}
			else
			{
				// Both buttons go off first so the claim cannot run twice.
				ToggleButtonClick(false);
				if (DailySpinConfig.Rewards[rewardIndex]["type"] == DailySpinConfig.SpinRewardCoin)
				{
					// _ShowReward moved the winner under the roulette's parent, so it is looked up
					// there by name. Coins fly from it to the coin counter, and the dialog closes
					// later in ShowCoinCallBack.
					TopCanvasManager.Instance.ShowRewardCoin(roulette.transform.parent.Find((rewardIndex + 1).ToString()).position, Functions.Instance.GetCurrentCoinImage().transform.position, 0, DailySpinConfig.Rewards[rewardIndex]["num"], 3);
					UserData.Instance.GetService().Spinned = true;
					UserData.Instance.Save();
					MainSceneUIManager.Instance.ShowHideSpin();
				}
				else
				{
					// The discount clock restarts now, while the duration is added to the stored
					// value, so repeated wins lengthen it. The amount is replaced.
					UserData.Instance.GetService().HintDiscountInitTime = DateTime.Now.Ticks;
					UserData.Instance.GetService().HintDiscountDuration += Constants.HintDiscountDuration;
					UserData.Instance.GetService().HintDiscountAmount = DailySpinConfig.Rewards[rewardIndex]["num"];
					UserData.Instance.GetService().Spinned = true;
					UserData.Instance.Save();
					MainSceneUIManager.Instance.ShowHideSpin();
					GameSceneUIManager.Instance.UpdateHintPrice();
					// No coin flight follows a discount, so a fresh copy is asked for and the dialog
					// closes at once here.
					Functions.Instance.RecreateDailySpinDlg();
					Close();
					ShowInviteFriendDlg();
				}
			}
		}

		private void ShowInviteFriendDlg()
		{
			int priority = UnityEngine.Random.Range(1, 2);
			// The invite dialog opens only when logged in to Facebook, in MainScene, and with at
			// least one invitable friend.
			if (FacebookUtilities.Instance != null && FacebookUtilities.Instance.CheckFacebookLogin())
				if (SceneManager.GetActiveScene().name == "MainScene")
					if (priority == 1 && FacebookUtilities.Instance.invitableFriendsData.Count > 0)
						DialogManager.Instance.ShowDialog("InviteFriendsDlg");
		}

		private void ShowReward()
		{
			// The coroutine fades over several frames while the matching sound starts immediately.
			StartCoroutine(_ShowReward());
			//play different audio effect when reward is different
			if (DailySpinConfig.Rewards[rewardIndex]["type"] == DailySpinConfig.SpinRewardCoin) {
				AudioManager.Instance.PlayAudioEffect ("daily_coinreward");
			} else {
				AudioManager.Instance.PlayAudioEffect ("daily_discount");
			}
		}

		IEnumerator _ShowReward()
		{
			float t = 0f;
			Color32 color = roulette.GetComponent<Image>().color;
			// These are gathered before the winner is reparented, so the winner stays in both
			// arrays for the whole loop.
			Image[] images = roulette.GetComponentsInChildren<Image>();
			Text[] texts = roulette.GetComponentsInChildren<Text>();
			// Runs once per fixed step until the roulette's alpha reaches 0. Since t grows by 2 ×
			// fixedDeltaTime, a 0.02 s step finishes after about 25 steps.
			while (roulette.GetComponent<Image>().color.a > 0)
			{
				// Every element lerps from the roulette's starting color, not from its own color.
				roulette.GetComponent<Image>().color = Color.Lerp(color, new Color32(255, 255, 255, 0), t);
				rouletteBg.GetComponent<Image>().color = Color.Lerp(color, new Color32(255, 255, 255, 0), t);
				pointer.GetComponent<Image>().color = Color.Lerp(color, new Color32(255, 255, 255, 0), t);

				for (int i = 0; i < images.Length; ++i)
				{
					if (images[i].gameObject.name != (rewardIndex + 1).ToString())
					{
						images[i].color = Color.Lerp(color, new Color32(255, 255, 255, 0), t);
					}
					else
					{
						// Moving the winner out of the wheel and to the last sibling draws it
						// above the fading wheel. It then turns upright, moves to world (0, 0.7,
						// 0) and scales to 2.5.
						images[i].gameObject.transform.SetParent(roulette.transform.parent, true);
						images[i].gameObject.transform.SetAsLastSibling();
						images[i].gameObject.transform.GetChild(0).gameObject.SetActive(false);
						iTween.RotateTo(images[i].gameObject, new Vector3(0f, 0f, 0f), 0.2f);
						iTween.MoveTo(images[i].gameObject, new Vector3(0f, 0.7f, 0), 0.7f);
						iTween.ScaleTo(images[i].gameObject, new Vector3(2.5f, 2.5f, 2.5f), 0.7f);
					}
				}
				for (int i = 0; i < texts.Length; ++i)
				{
					// Texts inside the winning item stay visible; all others fade.
					if (texts[i].transform.parent.gameObject.name != (rewardIndex + 1).ToString())
					{
						texts[i].color = Color.Lerp(color, new Color32(255, 255, 255, 0), t);
					}
				}

				t += 2.0f * Time.fixedDeltaTime;
				yield return new WaitForFixedUpdate();
			}

			bgLight.SetActive(true);
			congrats.SetActive(true);
			if (DailySpinConfig.Rewards[rewardIndex]["type"] == DailySpinConfig.SpinRewardCoin)
			{
				info.GetComponent<Text>().text = "You have earned " + DailySpinConfig.Rewards[rewardIndex]["num"] + " coins.";
			}
			else
			{
				info.GetComponent<Text>().text = "You can use hint by " + DailySpinConfig.Rewards[rewardIndex]["num"] + "% off for an hour.";
			}

			info.SetActive(true);
			// Switches the button to the claim step and turns both buttons back on.
			ChangeBtnName();
			AudioManager.Instance.PlayAudioEffect("show_reward");
		}

		private void Spin(float angle)
		{
			Hashtable pars = new Hashtable();

			pars.Add("time", 5.0f);
			pars.Add("easeType", iTween.EaseType.easeOutQuad);
			// 1800 degrees is five full turns, so the wheel makes extra turns before settling at
			// angle. The ease-out slows it to a stop over the 5 seconds.
			pars.Add("rotation", new Vector3(0f, 0f, angle - 1800f));
			// When the rotation ends, iTween calls FadeOut by name on this object.
			pars.Add("oncomplete", "FadeOut");
			pars.Add("oncompleteparams", "end");
			pars.Add("oncompletetarget", this.gameObject);
			// The buttons stay off until ChangeBtnName turns them back on.
			ToggleButtonClick(false);
			iTween.RotateTo(roulette, pars);
		}

		private void FadeOut()
		{
			// Pauses 0.8 s on the stopped wheel before the fade starts.
			Invoke("ShowReward", 0.8f);
		}

		private void ChangeBtnName()
		{
			button.name = "Claim";
			button.GetComponentInChildren<Text>().text = "Claim";
			// After this, the close button also claims, so closing the dialog cannot skip the
			// reward.
			close.GetComponent<Button>().onClick.AddListener(() => { BtnClicked(); });
			ToggleButtonClick(true);
		}

		private void ShowCoinCallBack()
		{
			// Fires on every CoinFlyComplete while this object exists. The invite dialog and a
			// fresh copy follow only when the dialog is active, but Close runs either way.
			if (gameObject.activeSelf)
			{
				ShowInviteFriendDlg();
				Functions.Instance.RecreateDailySpinDlg();
			}
			Close();
		}

		public void CloseBtnClicked()
		{
			// A fresh copy is requested before this one closes, so a later day gets an unspun
			// wheel.
			Functions.Instance.RecreateDailySpinDlg();
			Close();
			ToggleButtonClick(false);
			ShowInviteFriendDlg();
		}

		private void ToggleButtonClick(bool isEnable)
		{
			close.GetComponent<Button>().interactable = isEnable;
			button.GetComponent<Button>().interactable = isEnable;
		}

		private void OnEnable()
		{
			// Each showing turns both buttons back on, since Spin and the claim leave them
			// disabled.
			ToggleButtonClick(true);
		}

		// Update is called once per frame
		void Update()
		{
		}

		private void OnDestroy()
		{
			EventManager.Instance.StopListening(Constants.CoinFlyComplete, eventListener);
		}
	}
}
