// Stand-in for NGUI's UIScrollView: a dragged list; nothing scrolls here, so ResetPosition has nothing to undo.
using UnityEngine;

public class UIScrollView : MonoBehaviour {
	public void ResetPosition() {
	}
}
