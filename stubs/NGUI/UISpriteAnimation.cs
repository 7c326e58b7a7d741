// Stand-in for NGUI's UISpriteAnimation with the game's SizeOfSprite: steps the sprite through namePrefix1..N at framesPerSecond (game time).
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour {
	// No atlas lists the frames: N is SizeOfSprite's length when set, else this.
	const int DefaultFrames = 4;

	public string namePrefix = "";
	public int framesPerSecond = 30;
	public bool loop = true;
	public Vector2[] SizeOfSprite;

	bool mActive = true;
	int mIndex;
	float mDelta;
	UISprite mSprite;

	public bool isPlaying { get { return mActive; } }

	int frames { get { return SizeOfSprite != null && SizeOfSprite.Length > 0 ? SizeOfSprite.Length : DefaultFrames; } }

	public void Reset() {
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		Show();
	}

	void Update() {
		if (!mActive || framesPerSecond <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		if (rate < mDelta) {
			mDelta -= rate;
			if (++mIndex >= frames) {
				mIndex = 0;
				mActive = loop;
			}
			if (mActive) Show();
		}
	}

	void Show() {
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		if (mSprite == null) return;
		mSprite.spriteName = namePrefix + (mIndex + 1);
		if (SizeOfSprite != null && mIndex < SizeOfSprite.Length) {
			mSprite.width = (int)SizeOfSprite[mIndex].x;
			mSprite.height = (int)SizeOfSprite[mIndex].y;
		}
	}
}
