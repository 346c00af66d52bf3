/*
 * Holds the tracked target and its view ID; -1 means no target, and UnTarget puts both back to
 * empty.
 */
using UnityEngine;

public class PlayerFindManager : MonoBehaviour {
	public static PlayerFindManager instance;

	public Transform targetTr;
	public int tVid = -1;

	void Awake(){
		instance = this;
	}

	public void SetTarget(Transform target, int vid){
		targetTr = target;
		tVid = vid;
	}

	public void UnTarget(){
		targetTr = null;
		tVid = -1;
	}
}
