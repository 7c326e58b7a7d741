using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public static class ScreenResolution {

	/// <summary>
	/// Ritorna l'aspectRatio del dispositivo
	/// </summary>
	/// <param name="screenWidth">Screen width.</param>
	/// <param name="screenHeight">Screen height.</param>
	public static string getRatio(float screenWidth, float screenHeight)
	{
		// The long side is divided by the short side, so orientation does not matter. For example,
		// 1080x1920 gives 1.777…, which picks 1.77 over 1.5.
		float deviceRatio = (screenHeight > screenWidth) ? screenHeight / screenWidth : screenWidth / screenHeight;
		float bestValue = 0;
		
		List<ScreenSize> l =  ResolutionData.Instance.mainList;

		foreach(ScreenSize p in l) 
		{
			
			// The strict < keeps the earlier entry when two are equally close.
			if(Mathf.Abs(p.aspectRatioF - deviceRatio) < Mathf.Abs(bestValue - deviceRatio))
			{
				bestValue = p.aspectRatioF;
			}
			
		}
		
		// The string of the first entry with that float is returned. If mainList is empty, this is
		// null.
		return l.Where(item => item.aspectRatioF == bestValue).Select(item => item.aspectRatioS).FirstOrDefault();
	}

	/// <summary>
	/// Expects {"screenResolution":[{"aspectRatioF":…,"aspectRatioS":…}]}. A missing field in an
	/// entry throws KeyNotFoundException.
	/// </summary>
	public static void setRatioValues(string data)
	{
		Dictionary<string,object> root = GSJson.Deserialize(data) as Dictionary<string,object>;

		object o;

		List<object> l = new List<object>();

		if(root.TryGetValue("screenResolution", out o)) {
	   		 
	   		 l = (List<object>)o;

		}

		for(int x = 0; x < l.Count; x++) {

			Dictionary<string,object> obj = (Dictionary<string, object>)l[x];
			ScreenSize s = new ScreenSize();
			s.aspectRatioF = System.Convert.ToSingle(obj["aspectRatioF"]);
			s.aspectRatioS = System.Convert.ToString(obj["aspectRatioS"]);
			ResolutionData.Instance.mainList.Add(s);
		}
	}

	/// <summary>
	/// A questo punto con questo metodo noi dobbiamo prenderci l'enum per l'init corretta dello screen size
	/// </summary>
	/// <returns>The screen size.</returns>
	/// <param name="aspectRatio">Aspect ratio.</param>
	public static ScreenSize getScreenSize(string aspectRatio)
	{
		List<ScreenSize> l = ResolutionData.Instance.mainList;
		// Returns the first entry whose string key matches exactly, or null.
		return l.Where(item => aspectRatio == item.aspectRatioS).FirstOrDefault();
	}

}
