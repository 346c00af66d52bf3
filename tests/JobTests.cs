/*
 * Builds the demo scene through Program.Build, steps it with Engine frames and checks the friend
 * entries, the friend list panel and several standalone components through visible state, saved
 * prefs and the RPCs in PhotonNetwork.sent. Engine, prefs and network state are static, so each
 * test starts from a reset engine and empty prefs, and tests never run in parallel. Room runs one
 * frame after building so Awake and Start are done; two tests skip it to change the saved friends
 * before that frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests {
	FriendPhotonObject own, other;
	FriendListPopup popup;

	public JobTests(){
		Engine.Reset();
		DeleteAll();
	}

	/// <summary>
	/// One frame wakes every object, runs Start, which makes the friend rows and looks them up, and
	/// then the first Update.
	/// </summary>
	void Room(){
		Program.Build();
		Engine.Frame(0.02f);
		own = Program.own;
		other = Program.other;
		popup = FriendListPopup.instans;
	}

	/// <summary>
	/// A stream packet for the other entry; its last value is view 2002, the ID of
	/// Program.otherPlayer.
	/// </summary>
	static object[] momo = { "Momo", "Rabbit", "class_ui_3", "Sex_1", false, 2002 };

	/// <summary>
	/// An RPC aimed at me runs on the own entry at once, as though the other player had sent it.
	/// </summary>
	void Receive(string method, params object[] values){
		own.photonView.RPC(method, Program.me, values);
	}

	static (string, string) Friends(){
		return (GetString("Friends_Code0"), GetString("Friends_Name0"));
	}

	[Fact]
	public void ExpMoveShowsWaitsGlidesAndHides(){
		var label = new GameObject("Exp");
		var exp = label.AddComponent<ExpMove>();
		label.AddComponent<UILabel>();
		Engine.Frame(0.02f);
		label.SetActive(true);
		exp.Init("+30", Vector3.up);
		Assert.Equal("+30", label.GetComponent<UILabel>().text);
		// After 0.4 s the label has not moved; three seconds later it is hidden and within 0.02 of
		// its target.
		Engine.Run(0.4f);
		Assert.Equal(Vector3.zero, label.transform.position);
		Engine.Run(3f);
		Assert.False(label.activeSelf);
		Assert.True(Vector3.Distance(label.transform.position, Vector3.up) < 0.02f);
	}

	[Fact]
	public void UiTargetFollowPutsTheUiWhereTheObjectShows(){
		Room();
		var monster = new GameObject("Monster");
		var follow = monster.AddComponent<UiTargetFollow>();
		follow.targetUi = new GameObject("Hp").transform;
		monster.transform.position = new Vector3(2f, 1f, 10f);
		Engine.Frame(0.02f);
		// Both cameras sit at the origin: at depth 10 the 60° main camera's half height is 10·tan
		// 30° ≈ 5.774, so x = 2 maps to viewport 0.5 + 2/(2·5.774·16/9) ≈ 0.597, and the UI
		// camera, orthographic size 5, maps that to (0.597 − 0.5)·2·5·16/9 ≈ 1.732.
		Assert.Equal(1.73205f, follow.targetUi.position.x, 3);
		Assert.Equal(2.59808f, follow.targetUi.position.y, 3);
	}

	[Fact]
	public void VictoryPopupShowsItsSpritesLate(){
		var victory = new GameObject("Victory").AddComponent<VictoryPopup>();
		victory.openObj = new GameObject("Win");
		var tween = victory.openObj.AddComponent<TweenColor>();
		tween.enabled = false;
		victory.loseObj = new GameObject("Lose");
		victory.openObj.SetActive(false);
		victory.loseObj.SetActive(false);
		victory.OpenSprite();
		victory.OpenLoseSprite();
		// The sprites must stay hidden through 1.4 s and be shown by 1.6 s; by 4.6 s only the
		// losing one remains.
		Engine.Run(1.4f);
		Assert.False(victory.openObj.activeSelf || victory.loseObj.activeSelf);
		Engine.Run(0.2f);
		Assert.True(victory.openObj.activeSelf && victory.loseObj.activeSelf && tween.enabled);
		Engine.Run(3f);
		Assert.False(victory.openObj.activeSelf);
		Assert.True(victory.loseObj.activeSelf);
	}

	[Fact]
	public void MonsterKeepsToTheSlopeOfTheGround(){
		var monster = new GameObject("Monster");
		monster.AddComponent<BoxCollider>();
		monster.AddComponent<GroundAlign>();
		monster.transform.position = new Vector3(0f, 4f, 0f);
		monster.transform.rotation = Quaternion.FromToRotation(Vector3.up, new Vector3(0.3f, 1f, 0f));
		Engine.Run(1f);
		Assert.Equal(4f, monster.transform.position.y);
		var ground = new GameObject("Ground").AddComponent<BoxCollider>();
		// The ground's top face is at y = 0 (center −0.5, height 1); the test expects the monster
		// to settle at 1.5 and stand upright.
		ground.size = new Vector3(20f, 1f, 20f);
		ground.center = new Vector3(0f, -0.5f, 0f);
		Engine.Run(2f);
		Assert.Equal(1.5f, monster.transform.position.y, 2);
		Assert.Equal(1f, monster.transform.up.y, 3);
	}

	[Fact]
	public void FriendButtonOpensThePopupAndItCloses(){
		Room();
		popup.SetBtnRed();
		Engine.Frame(0.02f);
		SetInt("GoodCount0", 4);
		GameObject.Find("FriendButton").SendMessage("OnClick");
		Assert.Equal(Color.white, popup.btnSprite.color);
		Assert.False(popup.btnSprite.enabled || GameManager.instans.isGuiEnable || AdManager.instance.bannerShown);
		// Labels read the name, the saved friend count out of 20, the good count, the bad count
		// and a last value, both 0 here.
		Assert.Equal(new[]{ "Mina", "2 / 20", "4", "0", "0" }, popup.infoLabels.Select(l => l.text));
		Assert.True(popup.topObj.activeSelf);
		popup.OffFriendList();
		Assert.True(!popup.topObj.activeSelf && GameManager.instans.isGuiEnable && AdManager.instance.bannerShown);
		SetString("Friends_Code0", "");
		popup.SetListInfo();
		Assert.Equal("0 / 20", popup.infoLabels[1].text);
		popup.OnGoodPopup();
		Assert.True(popup.popupObj.activeSelf);
		popup.OffGoodPopup();
		popup.OnGoodPopup();
		Assert.False(popup.popupObj.activeSelf);
	}

	[Fact]
	public void EntriesSetUpTheirRows(){
		Room();
		// The other entry's row is moved into the panel grid and offers Add rather than Delete;
		// momo02 is not among the saved friends.
		Assert.Equal(popup.gridObj, other.chidsObj.transform.parent);
		Assert.True(other.chidsObj.activeSelf && other.addButton.activeSelf && !other.delButton.activeSelf);
		Assert.False(own.chidsObj.activeSelf || own.btns.activeSelf);
		Assert.Equal(Color.red, own.nameLabel.color);
		other.photonView.RPC("Init", Program.me, "Momo", 2, 1, 35);
		Assert.Equal(("Momo", "Rabbit", "Sex_1", "class_ui_3"), (other.nameLabel.text, other.animalLabel.text, other.sexSprite.spriteName, other.rankSprite.spriteName));
		Engine.Run(5f);
		Assert.True(other.possBtn.activeSelf);
	}

	[Fact]
	public void EntriesSyncOverTheStream(){
		// Built without a frame so the saved list includes momo02 before the entries start.
		Program.Build();
		SetString("Friends_Code0", "kiki03/momo02");
		other = Program.other;
		other.photonView.Receive("Momo", "Rabbit", "class_ui_3", "Sex_2", false, 2002);
		Engine.Frame(0.02f);
		// The own entry writes empty texts and false with the local player's view ID 1001.
		Assert.Equal(new object[]{ "", "", "", "", false, 1001 }, Program.own.photonView.written);
		Assert.Equal("Momo", other.nameLabel.text);
		Assert.True(other.impossBtn.activeSelf && other.delButton.activeSelf && !other.addButton.activeSelf);
		TagManager.instans.isZombiePlayer = true;
		other.photonView.Receive(momo);
		Engine.Frame(0.02f);
		Assert.False(other.chidsObj.activeSelf);
	}

	[Fact]
	public void LikeAndBadCountOnceAndReachTheOwner(){
		Room();
		other.OnLike();
		other.OnLike();
		other.OnBed();
		// Two likes and a bad send one SetLike RPC in total, to the entry's owner.
		Assert.False(other.likeOnBtn.activeSelf || other.badOnBtn.activeSelf || !popup.popupObj.activeSelf);
		Assert.Equal(("SetLike", Program.them), (PhotonNetwork.sent.Single().method, PhotonNetwork.sent[0].target));
		SetInt("GoodCount0", 9);
		SetInt("BadCount0", 9);
		SetInt("Honor0", 1);
		Receive("SetLike");
		// A received like shows GoodCount 9 as 10 and takes Honor from 1 to 2; after two received
		// bads, the second taking BadCount 19 to 20, Honor is back at 1.
		Assert.Equal((2, "10"), (GetInt("Honor0"), popup.infoLabels[2].text));
		Receive("SetBed");
		SetInt("BadCount0", 19);
		Receive("SetBed");
		Assert.Equal((1, "20"), (GetInt("Honor0"), popup.infoLabels[3].text));
	}

	[Fact]
	public void BabyRequestsGoBothWays(){
		Room();
		// Requesting sends SendBaby with 1 and shows impossBtn; a received SendBaby with 2 is
		// ignored while isBabyOn is set.
		other.OnBaby();
		Assert.Equal(("SendBaby", 1), (PhotonNetwork.sent[0].method, (int)PhotonNetwork.sent[0].values[0]));
		Assert.True(other.impossBtn.activeSelf);
		own.isBabyOn = true;
		Receive("SendBaby", 2);
		Assert.False(other.wantBabyBtn.activeSelf);
		own.isBabyOn = false;
		Receive("SendBaby", 2);
		Assert.True(other.wantBabyBtn.activeSelf && popup.btnSprite.enabled);
		other.OnCallBaby();
		// Accepting makes LoveRoomName my user ID, picks map 50, loads LoveInScene and sends
		// CallOnBaby.
		Assert.Equal(("mina01", false, 50, "LoveInScene", "CallOnBaby"), (GetString("LoveRoomName"), GetBool("IsMain_Love"), GetInt("MapSelectIndex0"), Application.loadedLevelName, PhotonNetwork.sent[1].method));
		// While ChangeScenePopup.isNext stays set the incoming call changes nothing; once it is
		// cleared, LoveRoomName becomes momo02 and IsMain_Love true.
		Receive("CallOnBaby", "momo02");
		Assert.Equal("mina01", GetString("LoveRoomName"));
		ChangeScenePopup.instance.isNext = false;
		Receive("CallOnBaby", "momo02");
		Assert.Equal(("momo02", true), (GetString("LoveRoomName"), GetBool("IsMain_Love")));
	}

	[Fact]
	public void FightRequestsGoBothWays(){
		Room();
		other.OnFight();
		other.OnFight();
		Assert.Equal(("SendFight", 1), (PhotonNetwork.sent.Single().method, (int)PhotonNetwork.sent[0].values[0]));
		Receive("SendFight", 2);
		Assert.True(other.fCBtn.activeSelf && popup.btnSprite.enabled);
		// Accepting a fight mirrors the baby case with map 51 and FightScene.
		other.OnCallFight();
		Assert.Equal(("mina01", false, 51, "FightScene"), (GetString("FightRoomName"), GetBool("IsMain_Fight"), GetInt("MapSelectIndex0"), Application.loadedLevelName));
		ChangeScenePopup.instance.isNext = false;
		Receive("CallOnFight", "momo02");
		Assert.Equal(("momo02", true), (GetString("FightRoomName"), GetBool("IsMain_Fight")));
	}

	[Fact]
	public void FindTargetsThePlayerAndLetsGo(){
		Room();
		other.OnFind();
		Assert.False(other.findSprite.activeSelf);
		other.photonView.Receive(momo);
		Engine.Frame(0.02f);
		other.OnFind();
		Assert.True(other.findSprite.activeSelf && PlayerFindManager.instance.targetTr == Program.otherPlayer.transform);
		other.OnFind();
		Assert.False(other.findSprite.activeSelf || PlayerFindManager.instance.targetTr);
		other.OnFind();
		PlayerFindManager.instance.SetTarget(own.transform, 1001);
		Engine.Run(0.3f);
		Assert.False(other.findSprite.activeSelf);
	}

	[Fact]
	public void AddAndDeleteFriendEditTheSavedLists(){
		Room();
		other.nameLabel.text = "Momo";
		other.AddFriend();
		// A new friend goes to the front, AddFriendCount rises and the count label reads 3 / 20.
		Assert.Equal((("momo02/kiki03/toto04", "Momo/Kiki/Toto"), 1, "3 / 20"), (Friends(), GetInt("AddFriendCount0"), popup.infoLabels[1].text));
		Assert.True(other.delButton.activeSelf && !other.addButton.activeSelf);
		other.DelFriend();
		Assert.Equal(("kiki03/toto04", "Kiki/Toto"), Friends());
		SetInt("AddFriendCount0", 500);
		SetString("Friends_Code0", string.Join("/", Enumerable.Range(0, 20)));
		other.AddFriend();
		Assert.Equal((500, 20), (GetInt("AddFriendCount0"), GetString("Friends_Code0").Split('/').Length));
	}

	[Fact]
	public void RagdollCamSetPointsTheCameraAtThatPlayer(){
		Room();
		Program.otherPlayer.transform.position = new Vector3(5f, 0f, 5f);
		Receive("RagdollCamSet", 2002);
		Engine.Run(0.4f);
		Assert.Equal(Vector3.zero, Camera.main.transform.position);
		Engine.Run(0.2f);
		// (5, 23, −10) is the target (5, 0, 5) raised 23 and moved 15 back along z; the camera
		// gets there between 0.4 and 0.6 s.
		Assert.Equal(new Vector3(5f, 23f, -10f), Camera.main.transform.position);
	}

	[Fact]
	public void FriendsPanelShowsARowPerSavedFriend(){
		Program.Build();
		SetString("Friends_Code0", "kiki03/toto04/lulu05");
		SetString("Friends_Name0", "Kiki/Toto/Lulu");
		PhotonNetwork.online.Add(new PhotonPlayer { userId = "lulu05", room = "mina01" });
		Engine.Frame(0.02f);
		// Rows come in saved order; only Kiki, in room 2, shows Field2 and a Go button, while
		// Lulu, online in a room that isn't a number, reads as not connected.
		Assert.Equal(new[]{ "Kiki Field2 True", "Toto Not connected False", "Lulu Not connected False" },
			Object.FindObjectsOfType<FriendListItem>().Select(r => r.nameLabel.text + " " + r.locationLabel.text + " " + r.goBtn.activeSelf));
		Program.Build();
		SetString("Friends_Code0", "");
		Engine.Frame(0.02f);
		Assert.Empty(Object.FindObjectsOfType<FriendListItem>());
	}

	[Fact]
	public void FriendRowsDeleteAndAddBack(){
		Room();
		FriendListItem[] rows = Object.FindObjectsOfType<FriendListItem>();
		// rows[1] is Toto; deleting swaps its Delete button for Add, and adding puts Toto back at
		// the front.
		rows[1].OnDelete();
		Assert.True(!rows[1].adButtons[0].activeSelf && rows[1].adButtons[1].activeSelf);
		Assert.Equal(("kiki03", "Kiki"), Friends());
		rows[1].OnAdd();
		Assert.True(rows[1].adButtons[0].activeSelf);
		Assert.Equal(("toto04/kiki03", "Toto/Kiki"), Friends());
	}

	[Fact]
	public void GoChangesToTheFriendsServer(){
		Room();
		Object.FindObjectsOfType<FriendListItem>()[0].OnGoButton();
		Assert.Equal((2, "Field2"), (GetInt("MapSelectIndex0"), Application.loadedLevelName));
	}
}
