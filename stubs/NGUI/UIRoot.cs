// Stand-in for NGUI's UIRoot (fixed size): keeps its transform's scale at 2 / manualHeight, so the UI spans 2 world units in height.
using UnityEngine;

public class UIRoot : MonoBehaviour {
	int mHeight = 720;

	public int manualHeight {
		get { return mHeight; }
		set { mHeight = value; Scale(); }
	}

	void Awake() {
		Scale();
	}

	void Scale() {
		float s = 2f / mHeight;
		transform.localScale = new Vector3(s, s, s);
	}
}
