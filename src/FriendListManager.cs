/*
 * Creates a row per friend saved for the current slot, asks Photon where those friends are and
 * fills each row's location from the reply; Go loads the scene for that friend's server. Codes and
 * names are parallel '/'-joined lists keyed by the slot, and AddFriend and DelFriend change both
 * at one position.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class FriendListManager : MonoBehaviour {
	public static FriendListManager instance;

	public string[] SceneNames;
	public GameObject itemPrefab;

	/// <summary>
	/// Filled per row when the friend reply arrives: the room as a number, or 10 if it doesn't
	/// parse, so room "2" gives 2 and an offline friend's empty room gives 10.
	/// </summary>
	public int[] tempFriendSevers;
	public bool[] isTempFriendOns;

	private FriendListItem[] items;

	private int slot;

	void Awake(){
		instance = this;
	}

	void Start(){
		slot = GameManager.instans.slot;
		string[] codes = Saved("Friends_Code").ToArray();
		string[] names = ObscuredPrefs.GetString("Friends_Name" + slot).Split('/');

		items = new FriendListItem[codes.Length];
		tempFriendSevers = new int[codes.Length];
		isTempFriendOns = new bool[codes.Length];

		for(int i = 0; i < codes.Length; i++){
			items[i] = Instantiate(itemPrefab).GetComponent<FriendListItem>();
			items[i].Init(names[i], i, codes[i]);
		}

		if(codes.Length > 0)
			PhotonNetwork.FindFriends(codes);
	}

	void OnUpdatedFriendList(){
		for(int i = 0; i < items.Length; i++){
			// Reply entries are matched to rows by position.
			FriendInfo info = PhotonNetwork.Friends[i];
			int server;
			isTempFriendOns[i] = info.IsOnline;
			tempFriendSevers[i] = int.TryParse(info.Room, out server) ? server : 10;

			items[i].SetLocation(info.Room);
			items[i].SetCheck();
			items[i].FinalCheck();
		}
	}

	void OnGoButton(int index){
		ObscuredPrefs.SetInt("MapSelectIndex" + slot, tempFriendSevers[index]);
		ChangeScenePopup.instance.OnNextScene(SceneNames[tempFriendSevers[index]]);
	}

	List<string> Saved(string key){
		string saved = ObscuredPrefs.GetString(key + slot);
		return saved == string.Empty ? new List<string>() : new List<string>(saved.Split('/'));
	}

	void Save(List<string> codes, List<string> names){
		ObscuredPrefs.SetString("Friends_Code" + slot, string.Join("/", codes));
		ObscuredPrefs.SetString("Friends_Name" + slot, string.Join("/", names));
	}

	public void AddFriend(string code, string name){
		List<string> codes = Saved("Friends_Code"), names = Saved("Friends_Name");

		// At 20 or more saved friends the call does nothing; otherwise the new friend goes first,
		// so adding momo02 to kiki03/toto04 gives momo02/kiki03/toto04.
		if(codes.Count >= 20)
			return;

		codes.Insert(0, code);
		names.Insert(0, name);
		Save(codes, names);
	}

	public void DelFriend(string code){
		List<string> codes = Saved("Friends_Code"), names = Saved("Friends_Name");
		int i = codes.IndexOf(code);

		if(i < 0)
			return;

		codes.RemoveAt(i);
		names.RemoveAt(i);
		Save(codes, names);
	}
}
