/*
 * Builds the four daily bonus tiers under contentRoot from the player's star count and claim flags
 * in UserData, and rebuilds them after each claim. Stars fill tiers in order: a tier's progress is
 * what remains after subtracting the costs of every earlier unclaimed tier, so claimed tiers stop
 * using up stars. Clicking a completed tier starts a coin fly. Only when the CoinFlyComplete event
 * arrives does CoinFlyEnd mark the tier claimed, deduct its star cost and redraw every item.
 */
using System.Collections.Generic;
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class DailyContent : MonoBehaviour {

	/// <summary>
	/// Tier table in display order: "star" is the number of stars a tier needs and "reward" is the
	/// coins it pays out. CreateRewardItem, SetProgress and CoinFlyEnd all read it by position.
	/// </summary>
	Dictionary<string, int>[] rewardInfos =  new Dictionary<string, int>[]
		{
			new Dictionary<string,int>{{"index", 1}, {"star", 5}, {"reward", 30}},
			new Dictionary<string,int>{{"index", 2}, {"star", 10}, {"reward", 60}},
			new Dictionary<string,int>{{"index", 3}, {"star", 15}, {"reward", 120}},
			new Dictionary<string,int>{{"index", 4}, {"star", 20}, {"reward", 600}}

		};

	[Header("Common")]
    public GameObject contentRoot;
    public GameObject[] rewardItems;
    const int completeReward = 25;


    /// <summary>
    /// Tier whose coin fly is in flight, or -1 when no claim is pending; ClaimReward sets it and
    /// CoinFlyEnd consumes it.
    /// </summary>
    int currClaimIndex= -1;

    UnityAction eventListener;

    #region Lifecycle

    // Use this for pre initializing, such as container init
    void Awake() {
        // One slot per tier, refilled on every rebuild so items are replaced rather than stacked.
        rewardItems = new GameObject[4];
        // add listener
        eventListener = CoinFlyEnd;
        // Claims complete through this event, so a tier is marked claimed only after the coin
        // animation ends.
        EventManager.Instance.StartListening(Constants.CoinFlyComplete, eventListener);

    }

    void OnEnable(){
        
    }

    void OnDisable(){
   
    }

    void OnDestroy() {
        EventManager.Instance.StopListening(Constants.CoinFlyComplete, eventListener);
    }

    // Use this for initialization
    void Start() {
        InitRewardItems();
    }


    #endregion

    #region UI

    void RefreshUI() {
        InitRewardItems();
    }


    void InitRewardItems() {
        for (int i = 0; i < rewardItems.Length; ++i) {
            Destroy(rewardItems[i]);
        }

        for (int i = 0; i < rewardInfos.Length; ++i) {
            CreateRewardItem(i);
        }
    }

    /// <summary>
    /// Chooses the available or disabled prefab and the progress to show. With 12 stars and nothing
    /// claimed, tier 1 shows 5/5, tier 2 has 5 stars ahead of it and shows 7/10, and tier 3 has 15
    /// ahead and is disabled at 0/15. After tier 1 is claimed the stars drop to 7 and tier 2 has
    /// none ahead, so it still shows 7/10.
    /// </summary>
    private void CreateRewardItem(int index) {

        int beanNum = UserData.Instance.GetService().BeanNum;
        GameObject rewardItem;
        // The first tier has no earlier tiers, so it is always available, with progress capped at
        // its star cost.
        if (index == 0) {
            rewardItem = CreateAvailable(index);
            if (beanNum < rewardInfos[0]["star"]) {
                SetProgress(rewardItem, beanNum, index);
            } else {
                SetProgress(rewardItem, rewardInfos[0]["star"], index);
            }
        } else {
            int totalStarNum = 0;
            // Only unclaimed earlier tiers count, because claiming a tier already subtracted its
            // stars from BeanNum.
            for (int i = 0; i < index; i++) {
                if (UserData.Instance.GetService().DailyBonusClaimed[i] == false) {
                    totalStarNum = totalStarNum + rewardInfos[i]["star"];
                }
            }

            if (beanNum >= totalStarNum) {
                int currStarNum = beanNum - totalStarNum;
                rewardItem = CreateAvailable(index);
                if (currStarNum < rewardInfos[index]["star"]) {
                    SetProgress(rewardItem, currStarNum, index);
                } else {
                    SetProgress(rewardItem, rewardInfos[index]["star"], index);
                }
            } else {
                rewardItem = CreateDisable(index);
                SetProgress(rewardItem, 0, index);
            }
        }

        rewardItems[index] = rewardItem;
    }

    /// <summary>
    /// Sets the claim button: a check mark for a claimed tier, a non-clickable progressing sprite
    /// while the tier is short of stars, or a clickable complete sprite. The star sum repeats the
    /// one in CreateRewardItem so the button matches the progress shown.
    /// </summary>
    GameObject CreateAvailable(int index) {
        int beanNum = UserData.Instance.GetService().BeanNum;
        GameObject prefabClone = Instantiate(Resources.Load("Prefabs/UI/Widgets/DailyBonusItem")) as GameObject;
        prefabClone.transform.SetParent(contentRoot.transform, false);
        GameObject claimBtn = prefabClone.transform.Find("Claim").gameObject;
        Image claimBtnImage = claimBtn.GetComponent<Image>();
        claimBtnImage.SetNativeSize();
        if (UserData.Instance.GetService().DailyBonusClaimed[index]) {
            GameObject finishText = prefabClone.transform.Find("FinishedLabel").gameObject;
            finishText.SetActive(true);
            claimBtnImage.sprite = Resources.Load<Sprite>("Textures/Element2/" + "duihao");
            claimBtnImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(92, 92);
            claimBtnImage.raycastTarget = false;
        } else {
            int totalStarNum = 0;
            for (int i = 0; i < index; i++) {
                if (UserData.Instance.GetService().DailyBonusClaimed[i] == false) {
                    totalStarNum = totalStarNum + rewardInfos[i]["star"];
                }
            }

            if (beanNum >= totalStarNum) {
                int currStarNum = beanNum - totalStarNum;
                if (currStarNum < rewardInfos[index]["star"]) {
                    claimBtnImage.sprite = Resources.Load<Sprite>("Textures/Element2/" + (index + 1) + "_progressing");
                    claimBtnImage.SetNativeSize();
                    claimBtnImage.raycastTarget = false;
                } else {
                    claimBtnImage.sprite = Resources.Load<Sprite>("Textures/Element2/" + (index + 1) + "_complete");
                    claimBtnImage.SetNativeSize();
                    Button btn = claimBtn.GetComponent<Button>();
                    // The lambda captures this call's index, so each button claims its own tier.
                    btn.onClick.AddListener(() => {
                        ClaimReward(btn.transform.position, index);
                    });
                }
            }
        }
        return prefabClone;
    }

    GameObject CreateDisable(int index) {
        GameObject prefabClone = Instantiate(Resources.Load("Prefabs/UI/Widgets/DailyBonusDisableItem")) as GameObject;
        prefabClone.transform.SetParent(contentRoot.transform, false);
        GameObject claimBtn = prefabClone.transform.Find("Claim").gameObject;
        Image claimBtnImage = claimBtn.GetComponent<Image>();
        claimBtnImage.sprite = Resources.Load<Sprite>("Textures/Element2/" + (index + 1) + "_disable");
        claimBtnImage.SetNativeSize();
        claimBtnImage.raycastTarget = false;
        return prefabClone;
    }



    /// <summary>
    /// A claimed tier always shows as full whatever num is. The slider is set only when the item
    /// has a ProgressBar child. For example, num 7 on a 10-star tier shows 7/10 and a value of 0.7.
    /// </summary>
    void SetProgress(GameObject rewardItem, int num, int index) {
        Text stageIndexText = rewardItem.transform.Find("StageIndex").GetComponent<Text>();
        stageIndexText.text = "Stage " + (index + 1);
        Slider slider = null;
        if (rewardItem.transform.Find("ProgressBar")) {
            slider = rewardItem.transform.Find("ProgressBar").GetComponent<Slider>();
        }
        Text progressText = rewardItem.transform.Find("ProgressText").GetComponent<Text>();
        if (UserData.Instance.GetService().DailyBonusClaimed[index]) {
            progressText.text = rewardInfos[index]["star"] + "/" + rewardInfos[index]["star"];
            if (slider != null) {
                slider.value = 1;
            }
        } else {
            progressText.text = num + "/" + rewardInfos[index]["star"];
            if (slider != null) {
                slider.value = (float)num/rewardInfos[index]["star"];
            }
            
        }
    }

    /// <summary>
    /// Only records the tier and starts the animation; stars and the claim flag change later in
    /// CoinFlyEnd.
    /// </summary>
    void ClaimReward(Vector3 pos, int index) {
        currClaimIndex = index;
        TopCanvasManager.Instance.ShowRewardCoin(pos, Functions.Instance.GetCurrentCoinImage().transform.position, 0, rewardInfos[index]["reward"], 3); 
    }

    /// <summary>
    /// Ignores the event while this object is inactive, and redraws even when no claim is pending.
    /// </summary>
    void CoinFlyEnd() {
        if(!gameObject.activeSelf) {
            return;
        }

        if(currClaimIndex != -1) {
            UserData.Instance.GetService().DailyBonusClaimed[currClaimIndex] = true;
            UserData.Instance.GetService().BeanNum = UserData.Instance.GetService().BeanNum-rewardInfos[currClaimIndex]["star"];
            currClaimIndex = -1;
        }
        RefreshUI();

    }


    #endregion
    // Update is called once per frame
    void Update() {
    }

}
