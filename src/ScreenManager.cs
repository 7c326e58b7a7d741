using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Classe utilizzata per la prima volta per identiificare l'aspect ratio del dispositivo e per la prima scena
/// </summary>
public class ScreenManager : MonoBehaviour {

	public List<TextAsset> DefaultResolution;
	public OrientationResolution Orientation;

	/// <summary>
	/// I campi di UIRoot, non possono essere piu modificati, per cui noi descriviamo una proprietà per facilitare il riferimento
	/// </summary>
	public UIRoot mRoot
	{
		// GetComponent runs again on every access.
		get { return gameObject.GetComponent<UIRoot>(); }
	}

	private void Awake()
	{
		OnAwake();
	}

	public virtual void OnAwake()
	{
		// Ratio tables are loaded only in the scene named "Loading".
		if (Application.loadedLevelName == "Loading")
		{
			string asset = string.Empty;

			for (int i = 0; i < DefaultResolution.Count; i++)
			{
				if (Orientation == OrientationResolution.Vertical)
				{
					// The orientation is the part of the asset name before the first underscore.
					// If several assets match, the last one is used.
					string[] str = DefaultResolution[i].name.Split('_');

					if (str[0] == "Portrait")
					{
						asset = DefaultResolution[i].text;
					}
				}
				else
				{
					string[] str = DefaultResolution[i].name.Split('_');

					if (str[0] == "Landscape")
					{
						asset = DefaultResolution[i].text;
					}
				}
			}

			// Appends to mainList without clearing it, so a second call adds duplicate entries.
			ScreenResolution.setRatioValues(asset);
		}
	}
}
