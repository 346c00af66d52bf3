// Stand-in for Photon PUN and its server, seen from this one client.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Photon {
	public class MonoBehaviour : UnityEngine.MonoBehaviour {
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public class PunRPC : System.Attribute {}

public class PhotonMessageInfo {}

public class PhotonPlayer {
	public string userId;
	public string room;
}

public class FriendInfo {
	public bool IsOnline;
	public string Room;
}

public record SentRpc(PhotonPlayer target, PhotonView view, string method, object[] values);

public class PhotonStream {
	public bool isWriting;
	public List<object> values;
	int next;

	public void SendNext(object value){ values.Add(value); }

	public object ReceiveNext(){ return values[next++]; }
}

public class PhotonView : UnityEngine.MonoBehaviour {
	public int viewID;
	public PhotonPlayer owner;
	public object[] written;
	Queue<object[]> received = new Queue<object[]>();

	public bool isMine { get { return owner == PhotonNetwork.player; } }

	public static PhotonView Find(int viewID){ return FindObjectsOfType<PhotonView>().FirstOrDefault(v => v.viewID == viewID); }

	public void Receive(params object[] values){ received.Enqueue(values); }

	public void RPC(string method, PhotonPlayer target, params object[] values){
		if(target == PhotonNetwork.player){
			gameObject.Send(method, values, typeof(PunRPC));
		}else{
			PhotonNetwork.sent.Add(new SentRpc(target, this, method, values));
		}
	}

	/// <summary>
	/// Runs every frame and reaches every component, where PUN serializes at its send rate into
	/// observed components only.
	/// </summary>
	void Update(){
		if(isMine){
			var stream = new PhotonStream { isWriting = true, values = new List<object>() };
			gameObject.Send("OnPhotonSerializeView", new object[]{ stream, new PhotonMessageInfo() });
			written = stream.values.ToArray();
		}
		while(received.Count > 0){
			gameObject.Send("OnPhotonSerializeView", new object[]{ new PhotonStream { values = received.Dequeue().ToList() }, new PhotonMessageInfo() });
		}
	}
}

public static class PhotonNetwork {
	public static PhotonPlayer player;
	public static List<PhotonPlayer> online = new List<PhotonPlayer>();
	public static List<SentRpc> sent = new List<SentRpc>();
	public static List<FriendInfo> Friends;

	/// <summary>
	/// Answers at once and calls OnUpdatedFriendList before returning; PUN's lookup is a server
	/// request answered later.
	/// </summary>
	public static void FindFriends(string[] userIds){
		Friends = userIds.Select(id => {
			PhotonPlayer p = online.FirstOrDefault(o => o.userId == id);
			return new FriendInfo { IsOnline = p != null, Room = p == null ? "" : p.room };
		}).ToList();
		foreach(var t in Object.FindObjectsOfType<Transform>()) t.gameObject.Send("OnUpdatedFriendList", new object[0]);
	}
}

public static class PhotonExtensions {
	public static PhotonView GetPhotonView(this GameObject go){ return go.GetComponent<PhotonView>(); }
}
