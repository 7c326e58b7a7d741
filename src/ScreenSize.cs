using UnityEngine;
/// <summary>
/// Questa struttura dipenderà dal gioco deciso, e sarà utilizata da metodi successivi che si occuparanno 
/// del setup delle risoluzioni
/// </summary>
public class ScreenSize {

	public ScreenSize () {}

	public ScreenSize (float _aspectRatioF, string _aspectRatioS)
	{
		aspectRatioF = _aspectRatioF;
		aspectRatioS = _aspectRatioS;
	}

	public int width {get;set;}
	public int height {get;set;}
	public float aspectRatioF {get;set;}
	public string aspectRatioS {get;set;}
	public string Resolution {get;set;}

}
