/*
 * One row of the friend list. Awake moves it under the scene's GridForFind object, and Init fills
 * in the name, index and friend code. SetCheck and then FinalCheck use FriendListManager's
 * per-index arrays to decide whether the go button shows and what the location label reads.
 */
using UnityEngine;

public class FriendListItem : MonoBehaviour {
	private GameObject gridObj;
	public int index;
	public string name;
	public string code;
	
	public string tempLocattion;
	private int tempServer;
	public UILabel locationLabel;
	public UILabel nameLabel;

	public GameObject goBtn;

	public GameObject[] adButtons;

	void Awake(){
		gridObj = GameObject.Find("GridForFind");
		transform.parent = gridObj.transform;
		transform.localScale = Vector3.one;
	}
	
	public void Init(string Setname, int SetIndex, string FriendCode){
		name = Setname;
		index = SetIndex;
		code = FriendCode;
		nameLabel.text = name;
	}
	
	public void SetLocation(string loca){
		tempLocattion = loca;
	}
	
	public void SetCheck(){
		tempServer = FriendListManager.instance.tempFriendSevers[index];
		// Only server values up to 9 update the go button; larger values leave it as it was.
		if(tempServer <= 9){
			goBtn.SetActive(FriendListManager.instance.isTempFriendOns[index]);
		}
		if(goBtn.activeSelf){
			// The server value also serves as the index into SceneNames.
			locationLabel.text = FriendListManager.instance.SceneNames[tempServer];
		}
	}
	
	public void FinalCheck(){
		// Meant to run after SetCheck, so any row whose go button stayed hidden is labelled as
		// offline.
		if(!goBtn.activeSelf){
			locationLabel.text = "Not connected";
		}
	}
	
	public void OnDelete(){
		// OnDelete hides adButtons[0] and shows [1], and OnAdd reverses this, so one of the pair
		// is visible after either action.
		adButtons[0].SetActive(false);
		adButtons[1].SetActive(true);
		FriendListManager.instance.DelFriend(code);
	}
	
	public void OnAdd(){
		adButtons[1].SetActive(false);
		adButtons[0].SetActive(true);
		FriendListManager.instance.AddFriend(code, name);
	}
	
	public void OnGoButton(){
		// DontRequireReceiver keeps this call from erroring if FriendListManager has no OnGoButton
		// method.
		FriendListManager.instance.SendMessage("OnGoButton", index, SendMessageOptions.DontRequireReceiver);
	}
}
