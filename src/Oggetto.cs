/*
 * Represents one scene object with an ID, name, position, active flag and components, converted to
 * and from editor JSON dictionaries. Reading builds one Componente per component entry. Writing
 * emits the same keys and lets each component serialize itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;


public class Oggetto{

	public int ID;
	public string Name;
	public Vector3 Position;
	public bool isActive;
	public ListComponente Componenti;
	
	public Oggetto () {

	 	Componenti = new ListComponente();

	}

	public void DeserializeOnEditorMode(Dictionary<string, object> data) {

		object o;
		// Coordinates start at zero, so a missing Position key or a missing axis yields 0 on that
		// axis.
		float x = 0;
	    float y = 0;
	    float z = 0;
	    List<object> l = new List<object>(); 

		if(data.TryGetValue("ID", out o)) {

	   		ID = Convert.ToInt32(o);

		}

		if(data.TryGetValue("Name", out o))	{

		  	Name = Convert.ToString(o);

		}

		if(data.TryGetValue("Position", out o))	{
			
			l = (List<object>)o;

		}

		// Each entry overwrites the running x, y and z, so with several entries the last value
		// seen for each axis wins.
		for(int i = 0; i < l.Count; i++) {

			Dictionary<string, object> obj = (Dictionary<string, object>)l[i];

			object xx;

  			if(obj.TryGetValue("X", out xx)) {

	   			x = Convert.ToSingle(xx);
	   
			}

			object yy;

			if(obj.TryGetValue("Y", out yy)) {

	   			y = Convert.ToSingle(yy);

			}

			object zz;

  			if(obj.TryGetValue("Z", out zz)) {

	   			z = Convert.ToSingle(zz);
	   
			}

		}

		// Assigned unconditionally, unlike the other fields, so a missing Position resets the
		// object to the origin.
		Position = new Vector3(x, y, z);
		
		if(data.TryGetValue("SetActive", out o)) {

		  	isActive = Convert.ToBoolean(o);

		}

		List<object> componentList = new List<object>();

		if(data.TryGetValue("Component", out o)) {
	   		 
	   		 componentList = (List<object>)o;

		}
		
		// Components are appended to the existing list, so calling this twice on one instance
		// keeps the earlier ones.
		for(int i = 0; i < componentList.Count; i++) {

			Dictionary<string, object> componentData = (Dictionary<string, object>)componentList[i];
			
			Componente comp = new Componente();

			comp.DeserializeOnEditorMode(componentData);

			Componenti.Add(comp);
				
		}

	} 

	public object SerializeToEditorMode() {

		Dictionary<string, object> objJson = new Dictionary<string, object>();

		//int
		objJson.Add("ID",ID);
		
		//string
		objJson.Add("Name",Name);

		// Written as a one-element list to match the list form the reader expects.
		List<object> pos = new List<object>(); 
	
		Dictionary<string, object> to_add = new Dictionary<string, object>();
		to_add.Add ("X",Position.x);
		to_add.Add ("Y",Position.y);
		to_add.Add ("Z",Position.z);

		pos.Add(to_add);

		objJson.Add ("Position",pos);
		
		//bool		
		objJson.Add("SetActive",isActive);

		List<object> l = new List<object> ();
	
		for(int i = 0; i < Componenti.Count; i++)
		{
			l.Add(Componenti[i].SerializeToEditorMode());
		}
		
		objJson.Add ("Component", l);

		return objJson;

	}
}
