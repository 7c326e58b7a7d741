/*
 * A named scene that holds its objects. It reads either a standalone JSON string, such as a scene
 * text asset, or a dictionary already parsed from a Risoluzione document. Both forms use the Scena
 * and Oggetti keys that SerializeToEditorMode writes, and each object entry becomes an Oggetto
 * appended to Oggetti.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class Scena{
	
	public string Name;
	public ListOggetto Oggetti;

	public Scena () {

		Oggetti = new ListOggetto();

	}

	public void DeserializeOnEditorMode(string data) {

		Dictionary<string,object> OD = Json.Deserialize(data) as Dictionary<string,object>;

		object o;

		// Stays empty when Oggetti is absent, so the scene keeps its current objects and only the
		// name may change.
		List<object> L = new List<object>();

		if(OD.TryGetValue("Scena", out o)) {
	   		
	   		Name = Convert.ToString(o);

		}

		if(OD.TryGetValue("Oggetti", out o)) {
	   		 
	   		 L = (List<object>)o;

		}

		for(int i = 0; i < L.Count; i++) {

			Dictionary<string,object> obj = (Dictionary<string, object>)L[i];

			Oggetto ogg = new Oggetto();

			ogg.DeserializeOnEditorMode(obj);

			Oggetti.Add(ogg);

		}

	}

	public object SerializeToEditorMode() {

		Dictionary<string, object> objJson = new Dictionary<string, object>();

		//string
		objJson.Add("Scena",Name);
		
		List<object> o = new List<object>();

		for(int i = 0; i < Oggetti.Count; i++) {
				
			o.Add(Oggetti[i].SerializeToEditorMode());

		}

		objJson.Add("Oggetti",o);

		return objJson;

	}

	/// <summary>
	/// Works like DeserializeOnEditorMode but skips the parsing step, for entries the caller has
	/// already parsed.
	/// </summary>
	public void Deserialize (Dictionary<string, object> data) {
		
		object o;

		if(data.TryGetValue("Scena", out o)) {
	   		
	   		Name = Convert.ToString(o);

		}

		List<object> l = new List<object>();

		if(data.TryGetValue("Oggetti", out o)) {
	   		 
	   		 l = (List<object>)o;

		}

		for(int i = 0; i < l.Count; i++) {

			Dictionary<string,object> obj = (Dictionary<string, object>)l[i];

			Oggetto ogg = new Oggetto();

			ogg.DeserializeOnEditorMode(obj);

			Oggetti.Add(ogg);

		}

	}

}
