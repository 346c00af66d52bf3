/*
 * Each frame, places a UI element over the screen spot of a point `up` units above this object,
 * converting through viewport space from the main camera to the UI camera.
 */
using UnityEngine;

public class UiTargetFollow : MonoBehaviour {
	public Transform targetUi;
	[HideInInspector]
	public Transform transform;

	Camera mainCam;

	public float up = 2;

	// Use this for initialization
	void Start () {
		transform = gameObject.GetComponent<Transform>();
		mainCam = Camera.main;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 viewPos = mainCam.WorldToViewportPoint(transform.position + Vector3.up * up);

		// Viewport coordinates mean the same thing for both cameras, which lets a 3D position map
		// onto the UI camera.
		Vector3 uiPos = UICamera.mainCamera.ViewportToWorldPoint(viewPos);

		if(targetUi){
			targetUi.position = uiPos;
		}
	}
}
