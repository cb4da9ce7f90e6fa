/*
 * Plays a path tween only up to a fraction of its length; Update pauses it past that point, so 0.5
 * of a 10 s path stops near 5 s.
 */
using DG.Tweening;
using UnityEngine;

public class Plane2Controller : MonoBehaviour {

	public DOTweenPath path;
	public float duration;
	
	void Start () {
	}
	
	/* ----- */
	
	public void PlayToPosition (float percent) {
		if (percent == 0f) {
			return;
		}
		duration = path.duration * percent;
		path.DOPlay();
	}
	
	void Update () {
		if (path.GetTween().IsPlaying()) {
			if (path.GetTween().fullPosition >= duration) {
				path.DOPause();
			}
		}
	}
}
