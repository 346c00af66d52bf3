/*
 * Shows a win or lose banner 1.5 s after it is requested and replays any tween on it. The win
 * banner hides again after 3 more seconds; the lose banner stays up.
 */
using UnityEngine;
using System.Collections;

public class VictoryPopup : MonoBehaviour {
	public GameObject openObj;
	public GameObject loseObj;

	public void OpenSprite(){
		StartCoroutine(CloseDelay());
	}

	IEnumerator CloseDelay(){
		yield return new WaitForSeconds(1.5f);
		openObj.SetActive(true);
		// ResetToBeginning followed by Play restarts the tween from its start each time;
		// DontRequireReceiver keeps this from erroring if no tween is attached.
		openObj.SendMessage("ResetToBeginning", SendMessageOptions.DontRequireReceiver);
		openObj.SendMessage("Play", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(3f);
		openObj.SetActive(false);
	}

	public void OpenLoseSprite(){
		StartCoroutine(CloseLoseDelay());
	}

	IEnumerator CloseLoseDelay(){
		yield return new WaitForSeconds(1.5f);
		loseObj.SetActive(true);
		loseObj.SendMessage("ResetToBeginning", SendMessageOptions.DontRequireReceiver);
		loseObj.SendMessage("Play", SendMessageOptions.DontRequireReceiver);
	}
}
