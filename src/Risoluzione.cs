/*
 * Groups the scenes of one resolution and converts them to and from JSON. Scenes come either from
 * one text asset per scene or from a single document made by SerializeToEditorMode. That document
 * holds the resolution name and a Scene list and is returned as UTF-8 bytes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class Risoluzione{
	
	public string risoluzione;
	public ListScena Scene;

	public Risoluzione () {

		Scene = new ListScena();

	}

	public void DeserializeOnEditorMode(List<TextAsset> listafile, string risolution) {

		risoluzione = risolution;

		// Each asset becomes one Scena, appended to Scene in list order.
		for(int i = 0; i < listafile.Count; i++) {
	
			Scena s = new Scena();

			s.DeserializeOnEditorMode(listafile[i].text);

			Scene.Add(s);

		}

	}

	public byte[] SerializeToEditorMode () {

		Dictionary<string, object> objJson = new Dictionary<string, object>();

		//string
		objJson.Add("Risoluzione",risoluzione);

		List<object> s = new List<object>();

		for(int i = 0; i < Scene.Count; i++) {

			s.Add(Scene[i].SerializeToEditorMode());

		}

		objJson.Add("Scene",s);

		string json = Json.Serialize(objJson);

		return System.Text.Encoding.UTF8.GetBytes(json);

	}

	public void Deserialize (string data) {

		Dictionary<string,object> OD = Json.Deserialize(data) as Dictionary<string,object>;
		
		object o;

		if(OD.TryGetValue("Risoluzione", out o)) {
	   		
	   		risoluzione = Convert.ToString(o);

		}

		List<object> l = new List<object>();

		if(OD.TryGetValue("Scene", out o)) {
	   		 
	   		 l = (List<object>)o;

		}


		// Each entry is appended, so scenes already in Scene are kept.
		for(int i = 0; i < l.Count; i++) {

			Dictionary<string,object> obj = (Dictionary<string, object>)l[i];

			Scena s = new Scena();

			s.Deserialize(obj);

			Scene.Add(s);

		}

	}

}
