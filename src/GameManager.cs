/*
 * Publishes the save slot and a GUI flag through an instance set in Awake.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
	public static GameManager instans;

	public int slot;

	public bool isGuiEnable = true;

	void Awake(){
		instans = this;
	}
}
