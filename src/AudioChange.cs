/*
 * Toggles the game's sound from a button, storing the choice in PlayerPrefs under "AudioSet",
 * where 0 means on and 1 means off. Awake shows the sprite for the stored state, and each click
 * flips the state, saves it and calls PropagateSound so listeners such as AudioButton follow.
 */
using UnityEngine;

public class AudioChange : MonoBehaviour {
	
	private bool isPlaySound;
	private UISprite Audio;
	private UISprite button;

	void Awake(){
		Audio = GetComponent<UISprite>();
		// Both fields hold the UISprite on this same object, so each sprite change is made to one
		// sprite.
		button = gameObject.GetComponent<UISprite>();
		// With no stored key, isPlaySound stays false and the sprite is left unchanged.
		if(PlayerPrefs.HasKey ("AudioSet")){
			if(PlayerPrefs.GetInt("AudioSet") == 0){
				isPlaySound = true;
				button.spriteName = "btn_audio_attivo";
				Audio.spriteName = "btn_audio_attivo";
				Audio.width = 210;
				Audio.height = 210;
			}else{
				isPlaySound = false;
				button.spriteName = "btn_audio_disat";
				Audio.spriteName = "btn_audio_disat";
				Audio.width = 210;
				Audio.height = 210;
			}
		}
	}
	
	public void OnClick(){
		if(isPlaySound){
			// Clicks only take effect when the key already exists.
			if(PlayerPrefs.HasKey ("AudioSet")){
				PlayerPrefs.SetInt("AudioSet", 1);
				PlayerPrefs.Save();
				isPlaySound = false;
				button.spriteName = "btn_audio_disat";
				Audio.spriteName = "btn_audio_disat";
				Audio.width = 210;
				Audio.height = 210;
				AudioManager.Instance.Stop();
				Core.Instance.PropagateSound(false);
			}
		}else{
			if(PlayerPrefs.HasKey ("AudioSet")){
				PlayerPrefs.SetInt("AudioSet", 0);
				PlayerPrefs.Save();
				isPlaySound = true;
				button.spriteName = "btn_audio_attivo";
				Audio.spriteName = "btn_audio_attivo";
				Audio.width = 210;
				Audio.height = 210;
				Core.Instance.PropagateSound(true);
				// The background track number depends on the scene, with or without the resolution
				// suffix of its name. Other scenes get no music restart.
				if(Application.loadedLevelName.StartsWith("Gameplay")){
					AudioManager.Instance.PlayAudio(3, true, ClipType.Background, 0.5f);
				}
				else if(Application.loadedLevelName.StartsWith("Start")){
					AudioManager.Instance.PlayAudio(2, true, ClipType.Background, 0.5f);
				}
			}
		}
	}
}
