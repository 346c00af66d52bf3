/*
 * Singleton controller for the friend list panel. It opens and closes the panel, switches GUI
 * input and ads, and fills info labels from ObscuredPrefs keys suffixed with the save slot. Friend
 * codes are kept as one '/'-separated string, so the count shown is the number of pieces.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class FriendListPopup : MonoBehaviour {
	public GameObject topObj;
	public Transform gridObj;
	UIGrid grid;

	public static FriendListPopup instans;

	public TweenColor btnSprite;

	public UILabel[] infoLabels;

	private int slot;

	public GameObject popupObj;

	void Awake(){
		// Set in Awake so that other scripts can reach it from their Start; OnDestroy clears it
		// again.
		instans = this;
		grid = gridObj.GetComponent<UIGrid>();
	}

	void OnDestroy(){
		instans = null;
	}

	void Start(){
		slot = GameManager.instans.slot;
		infoLabels[0].text = ObscuredPrefs.GetString("PlayerName" + slot);
	}

	public void OnGoodPopup(){
		// OffGoodPopup sets this flag, so the popup keeps appearing only until it has been
		// dismissed once.
		if(!ObscuredPrefs.GetBool("GoodPopup")){
			popupObj.SetActive(true);
		}
	}

	public void OffGoodPopup(){
		popupObj.SetActive(false);
		ObscuredPrefs.SetBool("GoodPopup", true);
	}

	public void SetBtnRed(){
		btnSprite.Play();
	}

	public void OnFriendList(){
		SetListInfo();
		// The scroll view is reset before showing, so the list opens at the top; the grid then
		// lays out its rows again.
		gridObj.parent.GetComponent<UIScrollView>().ResetPosition();
		topObj.SetActive(true);
        grid.Reposition();
	}

	public void OffFriendList(){
		gridObj.parent.GetComponent<UIScrollView>().ResetPosition();
		topObj.SetActive(false);
        grid.Reposition();
		GameManager.instans.isGuiEnable = true;
		AdManager.instance.OnAd();
	}

	public void SetListInfo(){
		string[] codes = ObscuredPrefs.GetString("Friends_Code" + GameManager.instans.slot).Split('/');

		// Splitting an empty string gives one empty element, which this branch treats as zero
		// friends. For example, "a/b" shows "2 / 20".
		if(codes.Length == 1 && codes[0] == string.Empty){
			infoLabels[1].text = "0 / 20";
		}else{
			infoLabels[1].text = codes.Length + " / 20";
		}

		// These counts use the slot cached in Start, whereas the code key above reads
		// GameManager's slot directly.
		infoLabels[2].text = "" + ObscuredPrefs.GetInt("GoodCount" + slot);
		infoLabels[3].text = "" + ObscuredPrefs.GetInt("BadCount" + slot);
		infoLabels[4].text = "" + ObscuredPrefs.GetInt("BabyCount" + slot);
	}
}
