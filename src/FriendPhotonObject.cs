/*
 * Networked entry for one player, shown as a row in the friend list. The owner's copy keeps its
 * row hidden and publishes name, animal, rank, sex, baby state and player view id through
 * OnPhotonSerializeView. Remote copies show the row with add/delete, like/bad, baby, fight and
 * find controls, and those actions send RPCs to the row's owner. The owner updates its
 * ObscuredPrefs counters or answers back through SendMessage on the requester's copy. Baby and
 * fight invitations end with both clients storing the same room name with opposite IsMain flags
 * and loading the scene.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class FriendPhotonObject : Photon.MonoBehaviour {
	public UILabel nameLabel;
	public UILabel animalLabel;
	public UISprite rankSprite;
	public UISprite sexSprite;

	public GameObject chidsObj;

	public GameObject btns;

	public GameObject addButton;
	public GameObject delButton;

	private int slot;

	/// <summary>
	/// isBabyOn is the owner's own baby state and is sent over the network; isMyBabyOn is the local
	/// player's state, refreshed on remote copies.
	/// </summary>
	public bool isBabyOn;
	public bool isMyBabyOn;

	public static FriendPhotonObject instance;

	private bool isZombie;

	private int mySex;

	/// <summary>
	/// Stays at -1 until the first serialized update arrives. A negative value makes OnFind do
	/// nothing.
	/// </summary>
	private int playerVid = -1;

	void Awake(){
		if(gameObject.CompareTag("Zombie")){
			isZombie = true;
		}
	}

	void Start(){
		// The row is reparented under the popup grid, so it is not destroyed along with this
		// object, and OnDestroy removes it explicitly.
		chidsObj.transform.parent = FriendListPopup.instans.gridObj;
		chidsObj.transform.localScale = Vector3.one;

		slot = GameManager.instans.slot;
		// The row's drag script is pointed at the list's scroll view, so dragging the row scrolls
		// the list.
		chidsObj.GetComponent<UIDragScrollView>().scrollView = FriendListPopup.instans.gridObj.parent.GetComponent<UIScrollView>();

		mySex = ObscuredPrefs.GetInt("PlayerSex" + slot);

		// Remote copies show add, find and baby controls. The owner's copy hides its own row,
		// becomes the static instance and is tinted red.
		if(!photonView.isMine){
			addButton.SetActive(true);
			delButton.SetActive(false);
			StartCoroutine(FindSpriteCheck());

			int getBaby = ObscuredPrefs.GetInt("Baby" + slot);

			// A Baby value of 100 or more counts as having a baby: 99 gives false, 100 gives true.
			if(getBaby >= 100){
				isMyBabyOn = true;
			}else{
				isMyBabyOn = false;
			}

			if(isMyBabyOn){
				wantBabyBtn.SetActive(false);
				impossBtn.SetActive(true);
				possBtn.SetActive(false);
			}

		}else{
			chidsObj.SetActive(false);
			instance = this;

			nameLabel.color = Color.red;

			int getBaby = ObscuredPrefs.GetInt("Baby" + slot);

			if(getBaby >= 100){
				isBabyOn = true;
			}else{
				isBabyOn = false;
			}

			btns.SetActive(false);
		}

		FriendListPopup.instans.gridObj.GetComponent<UIGrid>().Reposition();
		// Started for both owner and remote copies; each branch inside the loop handles its own
		// side.
		StartCoroutine(BabyCheck());
    }

	IEnumerator FindSpriteCheck(){
		while(true){
			yield return new WaitForSeconds(0.2f);

			// Polled every 0.2 s so that only the row whose player is the current find target
			// keeps its marker; the others switch it off.
			if(PlayerFindManager.instance.tVid != playerVid){
				findSprite.SetActive(false);
			}
		}
	}

	IEnumerator BabyCheck(){
		while(true){
			// Zombie-tagged objects leave the loop before the first wait, so they never poll.
			if(isZombie)
				break;

			yield return new WaitForSeconds(5f);

			if(!photonView.isMine){
				if(ObscuredPrefs.GetInt("Baby" + slot) >= 100){
					isMyBabyOn = true;
				}else{
					isMyBabyOn = false;
				}

				// A matching sex sprite means the same sex as the local player, which always shows
				// the impossible button. Otherwise, the possible button appears only when neither
				// side has a baby and no request has been sent.
				if("Sex_" + mySex.ToString() == sexSprite.spriteName){
					wantBabyBtn.SetActive(false);
					impossBtn.SetActive(true);
					possBtn.SetActive(false);
				}else if(!isBabyOn && !isMyBabyOn && !isSendBaby){
					wantBabyBtn.SetActive(false);
					impossBtn.SetActive(false);
					possBtn.SetActive(true);
				}

			}else{
				// Integer division groups levels by tens: level 37 gives "class_ui_3".
				rankSprite.spriteName = "class_ui_" + (ObscuredPrefs.GetInt("PlayerLevel" + GameManager.instans.slot) / 10).ToString();

				if(ObscuredPrefs.GetInt("Baby" + slot) >= 100){
					isBabyOn = true;
				}else{
					isBabyOn = false;
				}
			}
		}
	}

	void OnDestroy(){
		// The row lives under the popup grid rather than under this object, so it has to be
		// destroyed here.
		Destroy(chidsObj);
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        if (stream.isWriting) {
			
            // The reader below takes these six values in exactly this order and with these types,
            // so both sides must change together.
            stream.SendNext(nameLabel.text);
			stream.SendNext(animalLabel.text);
			stream.SendNext(rankSprite.spriteName);
			stream.SendNext(sexSprite.spriteName);

			stream.SendNext(isBabyOn);

			if(DemoRPGMovement.instance.newPlayerObject){
				stream.SendNext(DemoRPGMovement.instance.newPlayerObject.GetPhotonView().viewID);
			}else{
				// -1 tells receivers that no player view exists yet; OnFind ignores negative ids.
				stream.SendNext(-1);
			}
			
        }else{
			nameLabel.text = (string)stream.ReceiveNext();
			animalLabel.text = (string)stream.ReceiveNext();
			rankSprite.spriteName = (string)stream.ReceiveNext();
			sexSprite.spriteName = (string)stream.ReceiveNext();
			
			isBabyOn = (bool)stream.ReceiveNext();

			playerVid = (int)stream.ReceiveNext();

			// The row is hidden when this object's Zombie tag state differs from TagManager's
			// isZombiePlayer.
			if(TagManager.instans.isZombiePlayer != isZombie){
				chidsObj.SetActive(false);
			}else{
				// Priority order: the local player already has a baby, then same sex, then the
				// remote player's baby state. Once a request has been sent, this last check leaves
				// the buttons alone.
				if(isMyBabyOn){
					wantBabyBtn.SetActive(false);
					impossBtn.SetActive(true);
					possBtn.SetActive(false);
				}else if("Sex_" + mySex.ToString() == sexSprite.spriteName){
					wantBabyBtn.SetActive(false);
					impossBtn.SetActive(true);
					possBtn.SetActive(false);
				}else if(!isSendBaby){
					if(isBabyOn){
						wantBabyBtn.SetActive(false);
						impossBtn.SetActive(true);
						possBtn.SetActive(false);
					}else{
						wantBabyBtn.SetActive(false);
						impossBtn.SetActive(false);
						possBtn.SetActive(true);
					}
				}

				// isFind limits the friend-list lookup to the first received update for this
				// object.
				if(!isFind){
					string[] codes = ObscuredPrefs.GetString("Friends_Code" + slot).Split('/');

					for(int i = 0; i < codes.Length; i++){
						// A match means this player is already a friend, so delete replaces add.
						if(codes[i] == photonView.owner.userId){
							addButton.SetActive(false);
							delButton.SetActive(true);
							break;
						}
					}

					isFind = true;
				}
			}
        }
    }

	[PunRPC]
	public void Init(string name, int animalCode, int sex, int level){
		nameLabel.text = name;
		// The animal name comes from a code lookup on a sibling component. Sex 1 becomes the
		// sprite "Sex_1", the same form compared against mySex elsewhere.
		animalLabel.text = GetComponent<FindAnimalString>().CodeToName(animalCode);
		sexSprite.spriteName = "Sex_" + sex;

		rankSprite.spriteName = "class_ui_" + (level / 10).ToString();
	}

	public GameObject likeOnBtn;
	public GameObject likeOffBtn;
	private bool isLike;

	public void OnLike(){
		// One vote per row: OnLike and OnBed each mark both like and bad as used.
		if(isLike)
			return;

		isLike = true;
		likeOnBtn.SetActive(false);
		likeOffBtn.SetActive(true);

		isBad = true;
		badOnBtn.SetActive(false);
		badOffBtn.SetActive(true);

		FriendListPopup.instans.OnGoodPopup();

		// Sent only to this row's owner, who runs SetLike on their own client.
		photonView.RPC("SetLike", photonView.owner);
	}

	[PunRPC]
	private void SetLike(){
		// Runs on the owner's client with the owner's slot.
		int gCount = ObscuredPrefs.GetInt("GoodCount" + slot) + 1;
		ObscuredPrefs.SetInt("GoodCount" + slot, gCount);

		// Every tenth like adds one Honor: going from 19 to 20 likes raises Honor by 1.
		if(gCount % 10 == 0){
			int honer = ObscuredPrefs.GetInt("Honor" + slot) + 1;
			ObscuredPrefs.SetInt("Honor" + slot, honer);
		}

		// Heals the owner's player object; DontRequireReceiver keeps this from erroring if no
		// handler exists.
		DemoRPGMovement.instance.newPlayerObject.SendMessage("PerfectHpHeal", SendMessageOptions.DontRequireReceiver);
		FriendListPopup.instans.SetListInfo();
	}

	public GameObject badOnBtn;
	public GameObject badOffBtn;

	private bool isBad;

	public void OnBed(){
		if(isBad)
			return;

		isBad = true;
		badOnBtn.SetActive(false);
		badOffBtn.SetActive(true);

		isLike = true;
		likeOnBtn.SetActive(false);
		likeOffBtn.SetActive(true);

		photonView.RPC("SetBed", photonView.owner);
	}

	[PunRPC]
	private void SetBed(){
		int bCount = ObscuredPrefs.GetInt("BadCount" + slot) + 1;
		ObscuredPrefs.SetInt("BadCount" + slot, bCount);

		if(bCount % 10 == 0){
			// Every tenth bad lowers Honor by 1, but the result is saved only if it stays above 0.
			// From 3 it becomes 2; from 1 it stays 1.
			int honer = ObscuredPrefs.GetInt("Honor" + slot) - 1;
			if(honer > 0)
				ObscuredPrefs.SetInt("Honor" + slot, honer);
		}

		DemoRPGMovement.instance.newPlayerObject.SendMessage("UnHeal", SendMessageOptions.DontRequireReceiver);
		FriendListPopup.instans.SetListInfo();
	}

	public GameObject wantBabyBtn;
	public GameObject impossBtn;
	public GameObject possBtn;
	private bool isSendBaby;

	public void OnBaby(){
		// Passes the local player's friend-object view id, so the owner can reach the requester's
		// copy and show it the want-baby button.
		photonView.RPC("SendBaby", photonView.owner, DemoRPGMovement.instance.friendObject.GetPhotonView().viewID);
		// Locks this row into the impossible state and stops the periodic and serialized checks
		// from offering the request again.
		isSendBaby = true;
		wantBabyBtn.SetActive(false);
		impossBtn.SetActive(true);
		possBtn.SetActive(false);
	}

	public void OnCallBaby(){
		if(ChangeScenePopup.instance.isNext)
			return;

		Debug.Log("BabyCall~");

		// The inviter uses its own userId as the room name and IsMain_Love false. CallOnBaby gives
		// the other side the same name with true.
		ObscuredPrefs.SetString("LoveRoomName", PhotonNetwork.player.userId);
		ObscuredPrefs.SetBool("IsMain_Love", false);

		// Map index 50 is used for the love scene and 51 for the fight scene.
		ObscuredPrefs.SetInt("MapSelectIndex" + GameManager.instans.slot, 50);

		photonView.RPC("CallOnBaby", photonView.owner, PhotonNetwork.player.userId);
		
		FriendListPopup.instans.OffFriendList();
		ChangeScenePopup.instance.OnNextScene("LoveInScene");
	}

	[PunRPC]
	public void CallOnBaby(string userCode){
		// Ignored while a scene change is already underway, so two invitations cannot both load a
		// scene.
		if(ChangeScenePopup.instance.isNext)
			return;

		ObscuredPrefs.SetString("LoveRoomName", userCode);
		ObscuredPrefs.SetBool("IsMain_Love", true);
		ObscuredPrefs.SetInt("MapSelectIndex" + GameManager.instans.slot, 50);
		
		FriendListPopup.instans.OffFriendList();
		ChangeScenePopup.instance.OnNextScene("LoveInScene");
	}

	public void SetWantBaby(){
		// Setting isSendBaby also keeps the periodic and serialized checks from replacing the
		// want-baby button.
		isSendBaby = true;
		wantBabyBtn.SetActive(true);
		impossBtn.SetActive(false);
		possBtn.SetActive(false);
	}

	[PunRPC]
	private void SendBaby(int viewId){
		// An owner who already has a baby silently ignores requests.
		if(isBabyOn)
			return;

		PhotonView viewer = PhotonView.Find(viewId);
		// viewId refers to the requester's copy on this client; its SetWantBaby shows the accept
		// button, and the friend button flashes red.
		viewer.gameObject.SendMessage("SetWantBaby", SendMessageOptions.DontRequireReceiver);
		FriendListPopup.instans.SetBtnRed();
	}

	public GameObject fBtn;
	public GameObject fCBtn;
	public GameObject noFightBtn;

	private bool isFight;

	public void OnFight(){
		// One fight request per row; unlike baby requests, the receiver applies no condition.
		if(isFight)
			return;

		isFight = true;

		photonView.RPC("SendFight", photonView.owner, DemoRPGMovement.instance.friendObject.GetPhotonView().viewID);

		fBtn.SetActive(false);
		fCBtn.SetActive(false);
		noFightBtn.SetActive(true);
	}

	public void OnCallFight(){
		if(ChangeScenePopup.instance.isNext)
			return;

		// Mirrors OnCallBaby, using fight keys, map index 51 and FightScene.
		ObscuredPrefs.SetString("FightRoomName", PhotonNetwork.player.userId);
		ObscuredPrefs.SetBool("IsMain_Fight", false);

		ObscuredPrefs.SetInt("MapSelectIndex" + GameManager.instans.slot, 51);

		photonView.RPC("CallOnFight", photonView.owner, PhotonNetwork.player.userId);

		FriendListPopup.instans.OffFriendList();
		ChangeScenePopup.instance.OnNextScene("FightScene");
	}

	[PunRPC]
	public void CallOnFight(string userCode){
		if(ChangeScenePopup.instance.isNext)
			return;

		ObscuredPrefs.SetString("FightRoomName", userCode);
		ObscuredPrefs.SetBool("IsMain_Fight", true);

		ObscuredPrefs.SetInt("MapSelectIndex" + GameManager.instans.slot, 51);

		FriendListPopup.instans.OffFriendList();
		ChangeScenePopup.instance.OnNextScene("FightScene");
	}

	public void SetWantFight(){
		fBtn.SetActive(false);
		fCBtn.SetActive(true);
		noFightBtn.SetActive(false);
	}

	[PunRPC]
	private void SendFight(int viewId){
		PhotonView viewer = PhotonView.Find(viewId);
		viewer.gameObject.SendMessage("SetWantFight", SendMessageOptions.DontRequireReceiver);
		FriendListPopup.instans.SetBtnRed();
	}

	/// <summary>
	/// Set after the first friend-list lookup in OnPhotonSerializeView.
	/// </summary>
	private bool isFind;

	public void OnFind(){
		if(playerVid < 0)
			return;

		// Tapping the current target's row clears the target, and tapping any other row retargets
		// to it. FindSpriteCheck then hides the markers of the other rows.
		if(PlayerFindManager.instance.targetTr && PlayerFindManager.instance.targetTr == PhotonView.Find(playerVid).transform){
			PlayerFindManager.instance.UnTarget();
			findSprite.SetActive(false);
		}else{
			findSprite.SetActive(true);
			PlayerFindManager.instance.SetTarget(PhotonView.Find(playerVid).transform, playerVid);
		}
	}

	public GameObject findSprite;

	public void AddFriend(){
		string[] codes = ObscuredPrefs.GetString("Friends_Code" + slot).Split('/');

		// At 20 or more stored codes the add is ignored.
		if(codes.Length >= 20)
			return;

		if(ObscuredPrefs.GetString("Friends_Code" + slot) != string.Empty){
			// The newest friend is prepended to both the code and name strings, keeping the two
			// lists in the same order.
			ObscuredPrefs.SetString("Friends_Code" + slot, photonView.owner.userId + "/" + ObscuredPrefs.GetString("Friends_Code" + slot));
			ObscuredPrefs.SetString("Friends_Name" + slot, nameLabel.text + "/" + ObscuredPrefs.GetString("Friends_Name" + slot));
		}else{
			ObscuredPrefs.SetString("Friends_Code" + slot, photonView.owner.userId);
			ObscuredPrefs.SetString("Friends_Name" + slot, nameLabel.text);
		}

		Debug.Log(ObscuredPrefs.GetString("Friends_Code" + slot));
		addButton.SetActive(false);
		delButton.SetActive(true);

		int frendCount = ObscuredPrefs.GetInt("AddFriendCount" + GameManager.instans.slot) + 1;
		
		// The lifetime add counter is saved only while the new value is below 501: 500 is stored,
		// 501 is not.
		if(frendCount < 501){
			ObscuredPrefs.SetInt("AddFriendCount" + GameManager.instans.slot, frendCount);
		}

		FriendListPopup.instans.SetListInfo();
	}

	public void DelFriend(){
		string[] codes = ObscuredPrefs.GetString("Friends_Code" + slot).Split('/');
		string[] names = ObscuredPrefs.GetString("Friends_Name" + slot).Split('/');

		string tempCodes = string.Empty;
		string tempNames = string.Empty;

		for(int i = 0; i < codes.Length; i++){
			// Every entry matching this owner's userId is dropped.
			if(codes[i] == photonView.owner.userId)
				continue;

			// The first kept entry starts the strings with no leading '/'.
			if(tempCodes == string.Empty){
				tempCodes += codes[i];
				tempNames += names[i];
			}else{
				// Empty codes after the first kept entry are skipped, so stray separators leave no
				// blank entries.
				if(codes[i] != string.Empty){
					tempCodes = tempCodes + "/" + codes[i];
					tempNames = tempNames + "/" + names[i];
				}
			}
		}


		Debug.Log(tempCodes);
				
		ObscuredPrefs.SetString("Friends_Code" + slot, tempCodes);
		ObscuredPrefs.SetString("Friends_Name" + slot, tempNames);

		addButton.SetActive(true);
		delButton.SetActive(false);

		FriendListPopup.instans.SetListInfo();
	}

	[PunRPC]
	public void RagdollCamSet(int vId){
		// Waits 0.5 s, then aims the camera at the given view with distance (15,20) and a height
		// offset of 3.
		StartCoroutine(DelayRagdollCamSet(vId));
	}

	/// <summary>
	/// The same delayed camera setup, public so that callers can start it as a coroutine
	/// themselves.
	/// </summary>
	public IEnumerator MyRagdollCamSet(int vId){
		yield return new WaitForSeconds(0.5f);
		DemoRPGMovement.instance.camObj.SendMessage("Set_Camera_Target", PhotonView.Find(vId).transform);
		DemoRPGMovement.instance.camObj.SendMessage("Set_Distance", new Vector2(15,20));
		DemoRPGMovement.instance.camObj.SendMessage("SetTargetOffsetY", 3);
	}

	IEnumerator DelayRagdollCamSet(int vId){
		yield return new WaitForSeconds(0.5f);
		DemoRPGMovement.instance.camObj.SendMessage("Set_Camera_Target", PhotonView.Find(vId).transform);
		DemoRPGMovement.instance.camObj.SendMessage("Set_Distance", new Vector2(15,20));
		DemoRPGMovement.instance.camObj.SendMessage("SetTargetOffsetY", 3);
	}
}
