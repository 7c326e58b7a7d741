// The editor's part for the screen layouts: writes the live GSGameObjects of the scene into a Risoluzione file and applies one back.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Layout {
	static string Ratio() {
		ScreenSize s = ResolutionData.Instance.mainScreen;
		return s != null ? s.aspectRatioS : ScreenResolution.getRatio(Screen.width, Screen.height);
	}

	// Writes the current scene as a Scena of the file's Risoluzione (other scenes already in the file are kept,
	// unless the file holds another ratio's layout: then it starts anew for this ratio).
	public static void Save(string file) {
		Risoluzione r = new Risoluzione();
		if (File.Exists(file))
			r.Deserialize(File.ReadAllText(file));
		if (r.risoluzione != Ratio())
			r = new Risoluzione();
		r.risoluzione = Ratio();
		Scena scena = new Scena();
		scena.Name = Engine.SceneName;
		foreach (GSGameObject g in GSGameObject.list) {
			Oggetto o = new Oggetto();
			o.DeserializeOnEditorMode((Dictionary<string, object>)g.Serialized());
			scena.Oggetti.Add(o);
		}
		for (int i = r.Scene.Count - 1; i >= 0; i--)
			if (r.Scene[i].Name == scena.Name)
				r.Scene.RemoveAt(i);
		r.Scene.Add(scena);
		File.WriteAllBytes(file, r.SerializeToEditorMode());
		Engine.Print("layout saved: " + scena.Name + ", " + scena.Oggetti.Count + " objects, ratio " + r.risoluzione + " -> " + file);
	}

	// Reads a Risoluzione and applies the current scene's objects by ID.
	public static void Load(string file) {
		Risoluzione r = new Risoluzione();
		r.Deserialize(File.ReadAllText(file));
		ResolutionData.Instance.mRis = r;
		for (int i = 0; i < r.Scene.Count; i++) {
			if (r.Scene[i].Name != Engine.SceneName)
				continue;
			int applied = 0;
			for (int j = 0; j < r.Scene[i].Oggetti.Count; j++) {
				Oggetto o = r.Scene[i].Oggetti[j];
				GSGameObject g = GSGameObject.getGsGameObject(o.ID);
				if (g != null) {
					g.Deserialize(o);
					applied++;
				}
			}
			Engine.Print("layout loaded: " + Engine.SceneName + ", " + applied + " objects");
			return;
		}
		Engine.Print("no layout for scene " + Engine.SceneName + " in " + file);
	}
}
