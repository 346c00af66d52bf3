/*
 * On click, stops and whitens the highlight tween, then opens the friend list with GUI input and
 * ads switched off.
 */
using UnityEngine;

public class FriendButton : MonoBehaviour {
	public TweenColor btnSprite;

	void OnClick(){
		btnSprite.ResetToBeginning();
		btnSprite.color = Color.white;
		btnSprite.enabled = false;
		GameManager.instans.isGuiEnable = false;
		FriendListPopup.instans.OnFriendList();
		AdManager.instance.OffAd();
	}
}
