// Stand-in for NGUI's NGUITools: PlaySound prints the clip's name as AudioSource.Play does; Destroy detaches the object at once, then destroys it.
using UnityEngine;

public static class NGUITools {
	public static void PlaySound(AudioClip clip, float volume) {
		if (clip != null && volume > 0.01f) Engine.Print("sound: " + clip.name);
	}

	public static void Destroy(Object obj) {
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}
}
