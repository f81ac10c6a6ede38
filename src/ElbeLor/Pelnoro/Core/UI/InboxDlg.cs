/*
 * Shows pending friend coin gifts as a scrollable list and lets the player collect them one at a
 * time or all at once. Each entry in FacebookUtilities.Instance.messages maps a friend id to a
 * request id. The friend id looks up the name and picture in friendsData. The request id becomes
 * the row's object name and is what DeleteRequest receives. Show always destroys the old rows
 * before rebuilding them. Every change to the gifts ends in CheckMessageCount, which switches
 * between the empty notice and the collect-all button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;
using DG.Tweening;
using UnityEngine.Events;

namespace ElbeLor.Pelnoro.Core.UI {
	public class InboxDlg : Dialog {

		 public  GameObject slideArea;
		 /// <summary>
		 /// Rows made by ShowMessageList and named with their request id; kept so
		 /// ClearListAfterLogout and BtnCollectAllClicked can reach them.
		 /// </summary>
		 public  List<GameObject> messageList;
    	 public  GameObject noMsgInfo;
		 public  GameObject collectAll;

		public static InboxDlg Instance
		{
			get { return instance; }
		}

        private static InboxDlg instance;

		UnityAction eventListener;

		protected override void Awake() {
			base.Awake (); 

			messageList = new List<GameObject>();
			
			instance = this;

			// Built once, so the same delegate instance is passed to StartListening in OnEnable
			// and to StopListening in OnDisable.
			eventListener = new UnityAction(CoinFlyEnd);
		}

		protected override void Start() {
			base.Start ();
		}
		
		public override void Show() {
			base.Show ();
			// Clearing first stops a second Show from adding a duplicate row for every gift still
			// pending.
			ClearListAfterLogout();
			ShowMessageList();
		}

     	public void ShowMessageList(){
             if (FacebookUtilities.Instance.messages.Count > 0)
            {
                noMsgInfo.SetActive(false);
                // Content height is 150 per gift, e.g. 3 gifts give 450, so the scroll range fits
                // all rows; the width is kept.
                var slideSize=slideArea.GetComponent<RectTransform>().sizeDelta;
                slideArea.GetComponent<RectTransform>().sizeDelta = new Vector2(
                slideSize.x, 150 * FacebookUtilities.Instance.messages.Count);

			
				foreach( KeyValuePair<string,string> message in FacebookUtilities.Instance.messages)
				{
					GameObject obj = Instantiate(Resources.Load("Prefabs/UI/Widgets/InboxItem")) as GameObject;
					messageList.Add(obj);
					obj.transform.SetParent(slideArea.transform, false);
					obj.name = message.Value;	
					Text nameText = obj.transform.Find("Name").GetComponent<Text>();

					//find btn and coin text
					Button collect = obj.transform.Find("Collect").GetComponent<Button>();
					Text coinText = collect.transform.Find("Reward").GetComponent<Text>();
					coinText.text = "+" + GameConfig.Prices[GameConfig.SendGiftReward].ToString();

					Image image = obj.transform.Find("ProfilePicture").GetComponent<Image>();
					nameText.text = FacebookUtilities.Instance.friendsData[message.Key]["name"];
					Functions.Instance.GetPictureFromUrl(image,FacebookUtilities.Instance.friendsData[message.Key]["picture"]);
					
					// Collecting one gift deletes its request, flies coins from this button to the
					// coin counter, removes the gift by friend id, destroys the row and refreshes
					// the empty and collect-all state.
					collect.onClick.AddListener(delegate(){
						BtnCollectClicked(message.Value);
						//添加金币飞动画
                        GameObject coinObj = collect.gameObject;
                        TopCanvasManager.Instance.ShowRewardCoin(coinObj.transform.position, Functions.Instance.GetCurrentCoinImage().transform.position, 0.0f, 0, 3);
						FacebookUtilities.Instance.messages.Remove(message.Key);
                        messageList.Remove (collect.transform.parent.gameObject);
                        Destroy(collect.transform.parent.gameObject);
						CheckMessageCount();
                    });			
				}
			}
			else 
			{
				noMsgInfo.SetActive(true);
			}	
    }

	//collect confirm
	public void BtnCollectClicked(string requestId){
		FacebookUtilities.Instance.DeleteRequest(requestId);
	}

	 public void BtnCollectAllClicked(){
		// The row count is read before the loop; the rows themselves are destroyed afterwards by
		// ClearListAfterLogout.
		int rowCount = messageList.Count;
		TopCanvasManager.Instance.ShowRewardCoin(collectAll.gameObject.transform.position, Functions.Instance.GetCurrentCoinImage().transform.position, 0.0f, 0, 3);
		
		for (int i = 0; i < rowCount; i++){
			FacebookUtilities.Instance.DeleteRequest(messageList[i].name);
			FacebookUtilities.Instance.messages.Remove(messageList[i].name);
		}

		// Cleared outright, so the messages dictionary is always empty when this method returns.
		FacebookUtilities.Instance.messages.Clear();
		Debug.Log("Current messages num: " + FacebookUtilities.Instance.messages.Count);
		ClearListAfterLogout();
	   }

		 public void OnEnable()
        {
			CheckMessageCount();
			EventManager.Instance.StartListening(Constants.CoinFlyComplete, eventListener);
		}

        void OnDisable()
        {
			EventManager.Instance.StopListening(Constants.CoinFlyComplete, eventListener);

        }

		 /// <summary>
		 /// No messages shows the notice and hides collect-all; any pending gift does the reverse.
		 /// </summary>
		 public void CheckMessageCount(){
			Debug.Log(FacebookUtilities.Instance.messages.Count);

			if (FacebookUtilities.Instance.messages.Count == 0){
				noMsgInfo.SetActive(true);
				collectAll.SetActive(false);
			    }
			else{
				noMsgInfo.SetActive(false);
				collectAll.SetActive(true);
				}
			}
		private void CoinFlyEnd()
		{
	
		}

		public void BtnCloseClicked() 
		{
			Close ();
		}
		 /// <summary>
		 /// Also used by Show and BtnCollectAllClicked: destroys every row, empties the list and
		 /// refreshes the empty-state widgets.
		 /// </summary>
		 public void ClearListAfterLogout()
        {
            for (int i = 0; i < messageList.Count; i++)
            {
                Destroy(messageList[i]);
            }
            messageList.Clear();
			CheckMessageCount();
        }
    }
}
