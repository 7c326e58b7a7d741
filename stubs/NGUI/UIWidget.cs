// Stand-in for NGUI's UIWidget: a sized, coloured, depth-sorted piece of the UI (nothing is drawn; no atlas, so pixel-perfect keeps the size).
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public int width = 100;
	public int height = 100;
	public int depth;
	public Color color = new Color(1f, 1f, 1f, 1f);

	public float alpha {
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public void MakePixelPerfect() {
	}
}
