/*
 * Plays music and sound effects through two AudioSources, one for background and one for buttons,
 * and keeps a single instance alive across scene loads. Both PlayAudio overloads stop the chosen
 * source, load the new clip and play it. They do nothing while Core.Instance.AudioSet is false.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
	
	public AudioClip[] ListAudio;
	public AudioSource BackGround;
    public AudioSource Button;
    [Range(0, 1)]
	public float Volume;
    float _volumeClipButton;
	private static AudioManager instance = null;
	public static AudioManager Instance {
        get { return instance; }
    }

	/// <summary>
	/// A second copy destroys its own GameObject and returns, so the first instance and its sources
	/// survive.
	/// </summary>
	void Awake() {
          if (instance != null && instance != this) {
              Destroy(this.gameObject);
              return;
          } else {
              instance = this;
          }
          DontDestroyOnLoad(this.gameObject);
	}

	/// <summary>
	/// A volume above 0.1 is used as given. A volume of 0.1 or less, including the default 0, falls
	/// back to the inspector Volume. The clip is taken from ListAudio by index.
	/// </summary>
	public void PlayAudio(int i,bool isLoop,ClipType type,float volume=0)
	{
        if (volume > 0.1f)
        {
            _volumeClipButton = volume;
        }
        else
        {
            _volumeClipButton = Volume;
        }
		if(Core.Instance.AudioSet)
		{
            if (type == ClipType.Background)
            {
                BackGround.Stop();
                BackGround.clip = ListAudio[i];
                BackGround.loop = isLoop;
                BackGround.volume = _volumeClipButton;
                BackGround.Play();
            }
            else
            {
                Button.Stop();
                Button.clip = ListAudio[i];
                Button.loop = isLoop;
                Button.volume = _volumeClipButton;
                Button.Play();
            }
		}
	}

	/// <summary>
	/// Uses the passed volume as it is, with no fallback to Volume.
	/// </summary>
	public void PlayAudio(AudioClip clip,float volume,bool isLoop,ClipType type)
	{
		if(Core.Instance.AudioSet)
		{
            if (type == ClipType.Background)
            {
                BackGround.Stop();
                _volumeClipButton = volume;
                BackGround.clip = clip;
                BackGround.loop = isLoop;
                BackGround.volume = _volumeClipButton;
                BackGround.Play();
            }
            else
            {
                Button.Stop();
                _volumeClipButton = volume;
                Button.clip = clip;
                Button.loop = isLoop;
                Button.volume = _volumeClipButton;
                Button.Play();
            } 
		}
	}

	public void Stop()
	{
		// Stops both sources whether or not AudioSet is on.
		BackGround.Stop();
        Button.Stop();
	}
}
