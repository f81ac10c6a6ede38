/*
 * Rewards the player for rating: Claim flies a fixed 50 coins from the claim button to the coin
 * counter and closes, and Awake starts the background light rotation.
 */
using Facebook.Unity;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using UnityEngine.UI;

public class RateRewardDlg : Dialog
{
    public GameObject btnClaim;
    public Text rewardText;
    public GameObject bgLight;

    protected override void Awake()
    {
        base.Awake();
        Functions.Instance.LoopRotate(bgLight, 24);
    }

    public void BtnClaimClicked()
    {
        TopCanvasManager.Instance.ShowRewardCoin(btnClaim.transform.position, Functions.Instance.GetCurrentCoinImage().transform.position, 0, 50, 3);
        Close();
    }

    private void Update () {
    	
    }
}
