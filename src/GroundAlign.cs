/*
 * Each physics step, casts a ray down from the collider's world center to tilt the object toward
 * the ground normal and ease it toward 1.5 units above the hit point. When nothing is hit within
 * 100 units, it leaves the object unchanged that step.
 */
using UnityEngine;

public class GroundAlign : MonoBehaviour {
	
	private BoxCollider MonsterCollider;
	
	Vector3 ColliderCenter;
	
	float currentdistance;

	void Awake(){
		MonsterCollider = GetComponent<BoxCollider>();
		ColliderCenter = MonsterCollider.center;
	}

	// Use this for initialization
	void Start () {
	}
	
	void FixPosition () {

		RaycastHit hit;
		if(Physics.Raycast(MonsterCollider.bounds.center , -transform.up , out hit , 100.0f)) 
		{ 
			currentdistance = Vector3.Distance(MonsterCollider.bounds.center , hit.point);
		}
		else return;

		// FromToRotation turns the current up vector onto the surface normal, and applying it on
		// top of the current rotation keeps the heading.
		Quaternion slopeRotation = Quaternion.FromToRotation(transform.up, hit.normal) * transform.rotation;
		transform.rotation = Quaternion.Lerp(transform.rotation, slopeRotation, Time.deltaTime*5);
	
		float distanceCheck = 1.5f;
		
		if(currentdistance != distanceCheck) {
			// Example: at 2.0 units from the ground, adjustdistance is -0.5. With a 0.02 s step,
			// the lerp factor is 0.4, so the object moves 0.2 down.
			float adjustdistance = distanceCheck - (currentdistance);
			transform.position = Vector3.Lerp(transform.position , transform.position + new Vector3(0 , adjustdistance,0), Time.deltaTime*20);
		}
	
	
	}

	void FixedUpdate(){
		FixPosition();
	}
}
