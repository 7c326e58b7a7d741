// Stand-in for NGUI's UIPanel: the clip region and draw depth of a group of widgets.
using UnityEngine;

public class UIPanel : MonoBehaviour {
	public int depth;
	public Vector4 baseClipRegion;
}
