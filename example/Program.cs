// The Unity host's part: builds the saved scene, runs frames and prints the screen.
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class Program {
	/// <summary>
	/// me is the local player and them the other one; own and other are the entries for views 1 and
	/// 2, and otherPlayer is them's player object, view 2002.
	/// </summary>
	public static PhotonPlayer me, them;
	public static FriendPhotonObject own, other;
	public static GameObject otherPlayer;

	static GameObject Go(string name, Transform parent){
		var go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	static T Add<T>(string name, Transform parent) where T : Component, new(){
		return Go(name, parent).AddComponent<T>();
	}

	static GameObject Player(string name, int viewID, PhotonPlayer owner){
		var view = Add<PhotonView>(name, null);
		view.viewID = viewID;
		view.owner = owner;
		return view.gameObject;
	}

	/// <summary>
	/// Builds the object tree a friend entry reads: the animal-name table indexed by code (code 2
	/// gives Rabbit), a Row holding the labels and sprites, and a Buttons object for the buttons.
	/// </summary>
	static FriendPhotonObject Entry(int viewID, PhotonPlayer owner){
		var entry = Player("Entry" + viewID, viewID, owner);
		entry.AddComponent<FindAnimalString>().animalNames = new[]{ "Dog", "Cat", "Rabbit", "Bear" };
		var f = entry.AddComponent<FriendPhotonObject>();
		f.chidsObj = Go("Row", entry.transform);
		f.chidsObj.AddComponent<UIDragScrollView>();
		f.nameLabel = Add<UILabel>("Name", f.chidsObj.transform);
		f.animalLabel = Add<UILabel>("Animal", f.chidsObj.transform);
		f.rankSprite = Add<UISprite>("Rank", f.chidsObj.transform);
		f.sexSprite = Add<UISprite>("Sex", f.chidsObj.transform);
		f.btns = Go("Buttons", f.chidsObj.transform);
		// Each public GameObject field still null here gets a child of Buttons named after the
		// field.
		foreach(var field in typeof(FriendPhotonObject).GetFields()){
			if(field.FieldType == typeof(GameObject) && field.GetValue(f) == null) field.SetValue(f, Go(field.Name, f.btns.transform));
		}
		// These start hidden, so the tests see only what the entry itself turns on.
		foreach(var off in new[]{ f.likeOffBtn, f.badOffBtn, f.wantBabyBtn, f.impossBtn, f.possBtn, f.fCBtn, f.noFightBtn, f.findSprite }) off.SetActive(false);
		return f;
	}

	public static void Build(){
		// Clearing the scene, coroutines and prefs first lets Build run twice in one test.
		Engine.Reset();
		ObscuredPrefs.DeleteAll();
		ObscuredPrefs.SetString("PlayerName0", "Mina");
		ObscuredPrefs.SetInt("PlayerSex0", 2);
		ObscuredPrefs.SetString("Friends_Code0", "kiki03/toto04");
		ObscuredPrefs.SetString("Friends_Name0", "Kiki/Toto");
		me = PhotonNetwork.player = new PhotonPlayer { userId = "mina01", room = "1" };
		them = new PhotonPlayer { userId = "momo02", room = "1" };
		// kiki03 is online in room 2 and toto04 is not online, so the rows show Kiki in Field2 and
		// Toto offline.
		PhotonNetwork.online = new[]{ me, them, new PhotonPlayer { userId = "kiki03", room = "2" } }.ToList();
		// Cleared so tests count only the RPCs sent to other players after this build.
		PhotonNetwork.sent.Clear();

		// Nothing here runs Awake, which sets each static instance; the first Engine.Frame does,
		// so these instances are unset until then.
		var managers = Go("Managers", null);
		managers.AddComponent<GameManager>();
		managers.AddComponent<TagManager>();
		managers.AddComponent<AdManager>();
		managers.AddComponent<PlayerFindManager>();
		managers.AddComponent<ChangeScenePopup>();
		var friends = managers.AddComponent<FriendListManager>();
		var demo = managers.AddComponent<DemoRPGMovement>();

		var popup = Add<FriendListPopup>("FriendListPopup", null);
		popup.topObj = Go("Top", popup.transform);
		popup.gridObj = Add<UIGrid>("Grid", Add<UIScrollView>("ScrollView", popup.topObj.transform).transform).transform;
		popup.infoLabels = Enumerable.Range(0, 5).Select(i => Add<UILabel>("Info" + i, popup.topObj.transform)).ToArray();
		popup.popupObj = Go("GoodPopup", popup.transform);
		popup.btnSprite = Add<TweenColor>("FriendButton", null);
		popup.btnSprite.to = Color.red;
		popup.btnSprite.enabled = false;
		popup.btnSprite.gameObject.AddComponent<FriendButton>().btnSprite = popup.btnSprite;
		popup.topObj.SetActive(false);
		popup.popupObj.SetActive(false);

		Go("GridForFind", null);
		friends.SceneNames = Enumerable.Range(0, 10).Select(i => "Field" + i).ToArray();
		var item = Add<FriendListItem>("FriendItem", null);
		// A prefab-flagged root counts as inactive, so this template is never woken, updated or
		// found; only the rows Instantiate copies from it are live.
		item.gameObject.prefab = true;
		item.nameLabel = Add<UILabel>("Name", item.transform);
		item.locationLabel = Add<UILabel>("Location", item.transform);
		item.goBtn = Go("Go", item.transform);
		item.goBtn.SetActive(false);
		item.adButtons = new[]{ Go("Delete", item.transform), Go("Add", item.transform) };
		item.adButtons[1].SetActive(false);
		friends.itemPrefab = item.gameObject;

		demo.newPlayerObject = Player("Mina", 1001, me);
		demo.camObj = Add<Camera>("Main Camera", null).gameObject;
		demo.camObj.tag = "MainCamera";
		demo.camObj.AddComponent<CameraFollow>();
		var ui = Add<Camera>("UI Camera", null);
		ui.orthographic = true;
		ui.gameObject.AddComponent<UICamera>();
		own = Entry(1, me);
		demo.friendObject = own.gameObject;
		other = Entry(2, them);
		otherPlayer = Player("Momo", 2002, them);
	}

	static void Main(){
		Build();
		// An RPC aimed at me runs Init on the entry object at once, before any frame has woken it.
		other.photonView.RPC("Init", me, "Momo", 2, 1, 35);
		// Queued; the view passes it to OnPhotonSerializeView on its next Update.
		other.photonView.Receive("Momo", "Rabbit", "class_ui_3", "Sex_1", false, 2002);
		// Two seconds are 100 frames of 0.02 s.
		Engine.Run(2f);
		GameObject.Find("FriendButton").SendMessage("OnClick");

		Debug.Log("Friend list: " + string.Join(" | ", FriendListPopup.instans.infoLabels.Select(l => l.text)));
		Debug.Log("Room entry: " + string.Join(" | ", other.nameLabel.text, other.animalLabel.text, other.rankSprite.spriteName, other.sexSprite.spriteName));
		foreach(var row in Object.FindObjectsOfType<FriendListItem>()) Debug.Log("Friend: " + row.nameLabel.text + " | " + row.locationLabel.text);
	}
}
