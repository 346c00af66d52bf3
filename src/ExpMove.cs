/*
 * Shows a floating text label that waits briefly, then eases toward a destination and hides itself
 * on arrival. Awake leaves the object inactive, so each reuse goes through Init.
 */
using UnityEngine;

public class ExpMove : MonoBehaviour {
	private UILabel label;

	private Vector3 destPos;

	private float delayTime = 1f;
	
	[HideInInspector]
	public Transform transform;

	void Awake(){
		transform = GetComponent<Transform>();
		label = GetComponent<UILabel>();
		gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update () {
		if(delayTime <= 0f){
			// The Lerp factor of deltaTime*3 closes a fraction of the remaining gap each frame, so
			// the label slows near destPos instead of landing on it exactly.
			transform.position = Vector3.Lerp(transform.position, destPos, Time.deltaTime * 3f);
		}else{
			delayTime -= Time.deltaTime;
		}

		// The 0.02 threshold ends the slowing approach. It is also checked during the delay.
		if(Vector3.Distance(transform.position, destPos) < 0.02f)
			gameObject.SetActive(false);
	}

	public void Init(string exp, Vector3 _destPos){
		delayTime = 0.5f;
		transform.localPosition = Vector3.zero;
		label.text = exp;
		destPos = _destPos;
	}
}
