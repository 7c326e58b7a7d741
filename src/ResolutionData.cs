using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Classe che contiene le risoluzione. I campi all'interno di questa classe saranno persistenti per tutto il ciclo di vita
/// dell'applicazione.
/// </summary>
public class ResolutionData {
	/// <summary>
	/// Static and created lazily on first access, so its data lasts for the rest of the app's life.
	/// </summary>
	private static ResolutionData _data;
	public List<ScreenSize> mainList;
	/// <summary>
	/// This is the same object as an element of mainList, so writing to it changes that element.
	/// </summary>
	public ScreenSize mainScreen;
	public Risoluzione mRis {get;set;}
	public UIAtlas[] AtlasReference;

	public ResolutionData() 
	{
		mainList = new List<ScreenSize>();
	}

	public static ResolutionData Instance {
	    get { 
	        if(_data == null) {
	            _data = new ResolutionData();
	        }
			return _data; 
		}
	}

}
