/*
 * Holds the player, entry and camera objects; Awake publishes the instance.
 */
using UnityEngine;

public class DemoRPGMovement : MonoBehaviour {
	public static DemoRPGMovement instance;

	public GameObject newPlayerObject;
	public GameObject friendObject;
	public GameObject camObj;

	void Awake(){
		instance = this;
	}
}
