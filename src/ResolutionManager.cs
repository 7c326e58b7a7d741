/*
 * Sets up the display at startup. It reads the audio preference, keeps the screen awake, matches
 * the device aspect ratio against the ratios held in ResolutionData, applies the size from a
 * resolution asset and sets the UIRoot height. It needs ResolutionData.Instance.mainList filled
 * beforehand, as ScreenManager does through ScreenResolution.setRatioValues. It ends by starting
 * an internet check that calls the loading manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class ResolutionManager : MonoBehaviour {

	//Constant references to screen type
	private const int HD = 875520;
	private const int UD = 3502080;
	private const int UUD = 4423680;
	
	//Screen sizes and aspectRatio
	private float ScreenHeight;
	private float ScreenWidth;
	public UISpriteAnimation loading;

	public string FirstScene;

	//string containing aspect ratio, like 1.77.
	private string AspectRatio;

	public List<TextAsset> ltaRisoluzioni;

	public AbstractDialog Dialog;
	private string resolutionSuffix = string.Empty;
	
	private void Awake()
	{
		OnAwake();
	}
	
	public virtual void OnAwake()
	{
		Core.Instance.loadMarket();

		ScreenHeight = Screen.height;
		ScreenWidth = Screen.width;

		// A stored 0 means audio is on. On the first run the key is created as 0, so audio
		// defaults to on.
		if (PlayerPrefs.HasKey("AudioSet"))
		{
			if (PlayerPrefs.GetInt("AudioSet") == 0)
			{
				Core.Instance.AudioSet = true;
			}
			else
			{
				Core.Instance.AudioSet = false;
			}
		}
		else
		{
			PlayerPrefs.SetInt("AudioSet", 0);
			PlayerPrefs.Save();
			Core.Instance.AudioSet = true;
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		AspectRatio = ScreenResolution.getRatio(ScreenWidth, ScreenHeight);
		ResolutionData.Instance.mainScreen = ScreenResolution.getScreenSize(AspectRatio);
		// Must run before the manualHeight line below, because it may overwrite mainScreen.height
		// with the value from the asset.
		getResolution();
		
		gameObject.GetComponent<UIRoot>().manualHeight = ResolutionData.Instance.mainScreen.height;
	}
	
	//a questo punto dobbiamo caricare la giusta risoluzione.

	private void getResolution()
	{
		// Always reads the third text asset, so ltaRisoluzioni needs at least three entries.
		readTextAssetResolution(2);
	}

	private void readTextAssetResolution(int i)
	{
		Dictionary<string,object> root = GSJson.Deserialize(ltaRisoluzioni[i].text) as Dictionary<string,object>;

		object o;

		List<object> l = new List<object>();

		if(root.TryGetValue("Risoluzione", out o)) {
	   		 
	   		 l = (List<object>)o;

		}

		for(int x = 0; x < l.Count; x++) {

			Dictionary<string,object> obj = (Dictionary<string, object>)l[x];
			object a;
			string Nome;

			if(obj.TryGetValue("Nome", out a))	{

			  	Nome = Convert.ToString(a);
				// Only entries whose Nome equals the matched ratio string, such as 1.77, update
				// mainScreen, and a later match overrides an earlier one.
				if(Nome == AspectRatio)
				{
					ResolutionData.Instance.mainScreen.width = Convert.ToInt32(obj["width"]);
					ResolutionData.Instance.mainScreen.height = Convert.ToInt32(obj["height"]);
					ResolutionData.Instance.mainScreen.Resolution = resolutionSuffix;
				}
			}
		}

		HTTPRequest.Instance.CheckInternetConnection(((LoadingManager)Core.Instance.manager).initLoading);
	}
}
