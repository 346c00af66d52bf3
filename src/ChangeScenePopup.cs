/*
 * Marks isNext and loads the named scene; Awake publishes the single instance.
 */
using UnityEngine;

public class ChangeScenePopup : MonoBehaviour {
	public static ChangeScenePopup instance;

	public bool isNext;

	void Awake(){
		instance = this;
	}

	public void OnNextScene(string sceneName){
		isNext = true;
		Application.LoadLevel(sceneName);
	}
}
