// Stand-in for NGUI's TweenAlpha: PlayForward fades its widget's alpha from `from` to `to` over duration, PlayReverse back (game time).
using UnityEngine;

public class TweenAlpha : MonoBehaviour {
	float from = 1f;
	float to = 0f;
	public float duration = 1f;

	float factor;
	float direction;

	public void PlayForward() {
		direction = 1f;
		enabled = true;
	}

	public void PlayReverse() {
		direction = -1f;
		enabled = true;
	}

	void Update() {
		if (direction == 0f) return;
		factor = duration > 0f ? Mathf.Clamp01(factor + direction * Time.deltaTime / duration) : (direction > 0f ? 1f : 0f);
		if (factor == 0f || factor == 1f) {
			direction = 0f;
			enabled = false;
		}
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.alpha = Mathf.Lerp(from, to, factor);
	}
}
