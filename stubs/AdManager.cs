// Stand-in for the ad service: a flag for whether the banner shows.
using UnityEngine;

public class AdManager : MonoBehaviour {
	public static AdManager instance;
	public bool bannerShown = true;

	void Awake(){
		instance = this;
	}

	public void OnAd(){
		bannerShown = true;
	}

	public void OffAd(){
		bannerShown = false;
	}
}
