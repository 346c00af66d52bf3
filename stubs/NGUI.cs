// Stand-in for the NGUI widgets that these scripts call.
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
	public Color color = Color.white;
}

public class UISprite : MonoBehaviour {
	public string spriteName = "";
}

public class UIGrid : MonoBehaviour {
	public float cellHeight = 200f;

	public void Reposition(){
		int i = 0;
		foreach(var child in transform.children){
			if(child.gameObject.activeSelf) child.localPosition = new Vector3(0f, -cellHeight * i++, 0f);
		}
	}
}

public class UIScrollView : MonoBehaviour {
	public void ResetPosition(){
		transform.localPosition = Vector3.zero;
	}
}

public class UIDragScrollView : MonoBehaviour {
	public UIScrollView scrollView;
}

public class TweenColor : MonoBehaviour {
	public Color from = Color.white;
	public Color to = Color.white;
	public float duration = 1f;
	public Color color = Color.white;
	float factor;

	public void Play(){
		enabled = true;
	}

	public void ResetToBeginning(){
		factor = 0f;
		color = from;
	}

	/// <summary>
	/// Keeps running while enabled, where NGUI's tweener stops and disables itself once a one-shot
	/// tween ends.
	/// </summary>
	void Update(){
		factor += Time.deltaTime / duration;
		color = Color.Lerp(from, to, factor);
	}
}

public class UICamera : MonoBehaviour {
	public static Camera mainCamera { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.GetComponent<UICamera>()); } }
}
