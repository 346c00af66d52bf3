/*
 * Publishes a zombie-player flag through an instance set in Awake.
 */
using UnityEngine;

public class TagManager : MonoBehaviour {
	public static TagManager instans;

	public bool isZombiePlayer;

	void Awake(){
		instans = this;
	}
}
