/*
 * Plays a clip when its object is clicked or PlaySound is called, muting itself while Core's audio
 * setting is off. It listens to Core's Play event while enabled, so later sound toggles update its
 * flag and volume.
 */
using UnityEngine;

public class AudioButton : MonoBehaviour {
	
	public AudioClip Audio;
	private bool isPlay;
	[Range (0.0f, 1.0f)]
	public float Volume;
	public SoundType tipo;
	public ClipType clipType;
	private float _volume;
	public bool isLoop;
	
	void Awake(){
		if( Core.Instance.AudioSet ){
			isPlay = true;
			_volume = Volume;
		}else{
			isPlay = false;	
			_volume = 0f;
		}
	}
		
	void OnEnable(){
		// Re-reads the setting here, because a toggle made while this object was disabled never
		// reached EventSoundManager.
		if(Core.Instance.AudioSet){
			isPlay = true;
			_volume = Volume;
		}else{
			isPlay = false;	
			_volume = 0f;
		}
		Core.Instance.Play += EventSoundManager;
	}
	
	void OnDisable(){
		// Unsubscribing balances the += in OnEnable, so a disabled button is not called.
		Core.Instance.Play -= EventSoundManager;
	}
	
	private void EventSoundManager(bool isPlaySound){
		isPlay = isPlaySound;
		_volume = isPlaySound ? Volume : 0f;
	}
		
	private void OnClick(){
		if(isPlay && Audio != null){
			// OneShot clips go through NGUITools; other types go through AudioManager, which also
			// gets the loop flag and clip type.
			if(tipo == SoundType.OneShot)
				NGUITools.PlaySound(Audio, _volume);
			else
				AudioManager.Instance.PlayAudio(Audio, _volume, isLoop, clipType);
		}
	}
	
	public void PlaySound(){
		if(isPlay && Audio != null){
			if(tipo == SoundType.OneShot)
				NGUITools.PlaySound(Audio, _volume);
			else
				AudioManager.Instance.PlayAudio(Audio, _volume, isLoop, clipType);
		}
	}
}
