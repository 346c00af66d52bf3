/*
 * Each LateUpdate, places this object at the target's position raised by targetOffsetY plus
 * distance.y and moved back distance.x along z.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	public Transform target;
	public Vector2 distance;
	public int targetOffsetY;

	void Set_Camera_Target(Transform t){
		target = t;
	}

	void Set_Distance(Vector2 d){
		distance = d;
	}

	void SetTargetOffsetY(int y){
		targetOffsetY = y;
	}

	void LateUpdate(){
		if(target){
			transform.position = target.position + new Vector3(0f, targetOffsetY + distance.y, -distance.x);
		}
	}
}
