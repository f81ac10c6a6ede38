/*
 * Lists friends who can be invited, each row with a toggle, and sends one invitation call for the
 * ids still selected. Show destroys the old rows and rebuilds them from
 * FacebookUtilities.Instance.invitableFriendsData, adding every id to selectedFriendsList so all
 * friends start selected. Each row's toggle adds or removes its id through ToggleOne. The
 * select-all toggle pushes its state onto every row, and BtnSendInvitationClicked hands the list
 * over. OnEnable shows the list widgets only when someone can be invited; otherwise it shows the
 * info text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;
using DG.Tweening;

namespace ElbeLor.Pelnoro.Core.UI {
	public class InviteFriendsDlg : Dialog {

		 public  GameObject slideArea;
		 public Toggle selectAll;
		 public List<GameObject> invitableFriendItemList;
		 /// <summary>
		 /// Ids to invite: ShowList fills it with every listed friend and ToggleOne edits it.
		 /// </summary>
		 public List<string> selectedFriendsList;

		 public GameObject Scroll;
		 public GameObject BtnSend;
		 public GameObject InfoText;


		public static InviteFriendsDlg Instance
		{
			get { return instance; }
		}
		
		private static InviteFriendsDlg instance;
		
		protected override void Awake() {
			base.Awake (); 
			
			instance = this;

			invitableFriendItemList = new List<GameObject>();

			selectedFriendsList = new List<string>();
		}

        void OnEnable()
        {
			 // Runs on each activation, so the widgets follow the friend data loaded at that
			 // moment.
			 if (FacebookUtilities.Instance.invitableFriendsData.Count > 0)
             {
                selectAll.gameObject.SetActive(true);
				BtnSend.SetActive(true);
				InfoText.SetActive(false);
				Scroll.SetActive(true);
             }
             else
             {
                selectAll.gameObject.SetActive(false);
				BtnSend.SetActive(false);
				InfoText.SetActive(true);
				Scroll.SetActive(false);
             }
        }


		protected override void Start() {
			base.Start ();
		}
		
		public override void Show() {
			base.Show ();
			// Clearing first drops the rows and selections left from a previous Show.
			ClearListAfterLogout();
			ShowList();
		}
     	public void ShowList(){

            Debug.Log("Creating list...");

            Dictionary<string, Dictionary<string, string>> friends = FacebookUtilities.Instance.invitableFriendsData;


            Debug.Log( friends.Count + " friends can be invited.");
			
			if (friends == null || friends.Count == 0)
			{
				return;
			}

			foreach(KeyValuePair<string, Dictionary<string, string>> pair in friends)
			{
				//Adjust the size of vertical scroll bar
				var slideSize=slideArea.GetComponent<RectTransform>().sizeDelta;
				// Content height grows by 35.5 per friend from the zero Show starts with, e.g. 4
				// friends give 142.
				slideArea.GetComponent<RectTransform>().sizeDelta = new Vector2(
                slideSize.x, slideSize.y + 35.5f);  
				
				string id = pair.Key;
				GameObject invitableFriendItem = Instantiate(Resources.Load("Prefabs/UI/Widgets/InvitableFriendItem")) as GameObject;
				// The row is named with the friend id, which is the key of invitableFriendsData.
				invitableFriendItem.name = id;

 				//initialize list with all toggles on.
 				selectedFriendsList.Add(id);
				Debug.Log(id);

				Text nameText = invitableFriendItem.transform.Find("Name").GetComponent<Text>();
				invitableFriendItemList.Add(invitableFriendItem);
				Image image = invitableFriendItem.transform.Find("ProfilePicture").GetComponent<Image>();
				//each toggle
				Toggle tog=invitableFriendItem.GetComponent<Toggle>();
				// Each listener uses its own row's id and toggle, so ToggleOne knows which friend
				// changed.
				tog.onValueChanged.AddListener(delegate(bool a){
					ToggleOne(id, tog);
				});

				invitableFriendItem.transform.SetParent(slideArea.transform, false);
				// Only the "name" and "picture" entries of a friend's details are used; other keys
				// are ignored.
				foreach(KeyValuePair<string, string> detailPair in pair.Value)
				{
					if (detailPair.Key == "name")
					{
						nameText.text = detailPair.Value;
					}
					else if (detailPair.Key == "picture")
					{

						Functions.Instance.GetPictureFromUrl(image,detailPair.Value);
					}
				}
				Debug.Log("list created!");

			}
	     }


		//TogOneListener
		public void ToggleOne(string id,Toggle tog){
			
			// Uses the toggle's new state: on adds the id, off removes one occurrence of it.
			if(tog.isOn){
					selectedFriendsList.Add (id);
					
				}
			else{
					selectedFriendsList.Remove(id);
				}
		
			LogSelectedFriends();
		}

		//show current list of ids
		public void LogSelectedFriends(){
			foreach(string s in selectedFriendsList){
				Debug.Log(s);
			}
		}


		//select all by toggle all button
		public void ToggleAll(){
			Debug.Log("ToggleAll"+selectAll.isOn);


			
			//reset the list
			selectedFriendsList.Clear();

			AudioManager.Instance.PlayAudioEffect ("button");

			// Setting isOn raises a row's onValueChanged listener when the value changes, and
			// ToggleOne then adds or removes that id; a row already on raises nothing, so its id is
			// added back here.
			for (int i = 0; i<invitableFriendItemList.Count;i++){
				Toggle tog = invitableFriendItemList[i].GetComponentInChildren<Toggle>();
				if (tog.isOn && selectAll.isOn){
					selectedFriendsList.Add(invitableFriendItemList[i].name);
				}
				tog.isOn = selectAll.isOn;
			}
		}

        public void BtnSendInvitationClicked()
        {
			FacebookUtilities.Instance.InviteFriend(selectedFriendsList);
        }


		/// <summary>
		/// Also called by Show: destroys all rows, empties both lists and resets the content height.
		/// </summary>
		public void ClearListAfterLogout()
        {
            for (int i = 0; i < invitableFriendItemList.Count; i++)
            {
                Destroy(invitableFriendItemList[i]);
            }
            invitableFriendItemList.Clear();
            selectedFriendsList.Clear();
            slideArea.GetComponent<RectTransform>().sizeDelta = new Vector2(slideArea.GetComponent<RectTransform>().sizeDelta.x, 0);
        }
	}
}
