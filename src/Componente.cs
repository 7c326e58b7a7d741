/*
 * Holds one component's settings and converts them to and from the nested dictionaries and lists
 * of the editor JSON. DeserializeOnEditorMode fills fields from whichever keys are present.
 * SerializeToEditorMode writes back only the fields that the value of Name selects, so a round
 * trip keeps just the fields of that component kind. Oggetto builds one instance per entry of its
 * component list and calls these methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class Componente{

	public string Name;
	public string SpriteName;
	public int fontSize;
	public int Width;
	public int Height;
	public int cellWidth;
	public int cellHeight;
	public Vector2 Size;
	public Vector2 Center;
 
	/// <summary>
	/// Each key is optional. A missing key leaves the field at its current value, and Convert turns
	/// numeric or string JSON values into the field type.
	/// </summary>
	public void DeserializeOnEditorMode(Dictionary<string, object> data) {

		object o;

		if(data.TryGetValue("Name", out o))	{

		  	Name = Convert.ToString(o);

		}

		if(data.TryGetValue("SpriteName", out o))	{

		  	SpriteName = Convert.ToString(o);

		}

		if(data.TryGetValue("fontSize", out o))	{

		  	fontSize = Convert.ToInt32(o);

		}

		if(data.TryGetValue("Width", out o))	{

		  	Width = Convert.ToInt32(o);

		}

		if(data.TryGetValue("Height", out o))	{

		  	Height = Convert.ToInt32(o);

		}

		if(data.TryGetValue("cellWidth", out o))	{

		  	cellWidth = Convert.ToInt32(o);

		}

		if(data.TryGetValue("cellHeight", out o))	{

		  	cellHeight = Convert.ToInt32(o);

		}

		object sizeData;
		object centerData;
		// Starts as an empty list, so a missing Size key skips the block below and leaves Size
		// unchanged.
		List<object> size = new List<object> ();

		if(data.TryGetValue("Size", out sizeData)) {
	   		 
	   		 size = (List<object>)sizeData;

		}

		if(size.Count != 0) {

			float x1 = 0;
    		float y1 = 0;

			// Every entry overwrites Size, so the last entry wins. x1 and y1 persist across
			// entries, so [{X:2,Y:3},{X:5}] yields (5,3).
			for(int i = 0; i < size.Count; i++) {
       			
       			Dictionary<string,object> obj = (Dictionary<string, object>)size[i];

				object xValue;

	  			if(obj.TryGetValue("X", out xValue)) {

		   			x1 = Convert.ToSingle(xValue);
		   
				}

				object yValue;

				if(obj.TryGetValue("Y", out yValue)) {

		   			y1 = Convert.ToSingle(yValue);

				}

				Size = new Vector2(x1, y1);

			}

		}			

		// Center is read the same way as Size, and the last entry wins here too.
		List<object> center = new List<object> ();

		if(data.TryGetValue("Center", out centerData)) {
	   		 
	   		 center = (List<object>)centerData;

		}

		if(center.Count != 0) {

			float x1 = 0;
    		float y1 = 0;

			for(int i = 0; i < center.Count; i++) {
       			
       			Dictionary<string,object> obj = (Dictionary<string, object>)center[i];

				object xValue;

	  			if(obj.TryGetValue("X", out xValue)) {

		   			x1 = Convert.ToSingle(xValue);
		   
				}

				object yValue;

				if(obj.TryGetValue("Y", out yValue)) {

		   			y1 = Convert.ToSingle(yValue);

				}

				Center = new Vector2(x1, y1);

			}

		}			

	}

	/// <summary>
	/// Returns a dictionary rather than a string, so the caller can nest it inside the object's
	/// Component list before serializing.
	/// </summary>
	public object SerializeToEditorMode() {

		Dictionary<string, object> objJson = new Dictionary<string, object>();

		//string
		objJson.Add("Name",Name);

		// UILabel returns early with its own fields. A name that matches no branch produces a
		// dictionary holding only Name.
		if(Name == "UILabel")
		{
			objJson.Add("fontSize",fontSize);
			objJson.Add("Width",Width);
			objJson.Add("Height",Height);
			return objJson;	
		}

		if(Name == "UISprite")
		{
			objJson.Add("SpriteName",SpriteName);
			objJson.Add("Width",Width);
			objJson.Add("Height",Height);
		}

		if(Name == "UIWidget")
		{
			objJson.Add("Width",Width);
			objJson.Add("Height",Height);
		}

		if(Name == "UIGrid")
		{
			objJson.Add("cellWidth",cellWidth);
			objJson.Add("cellHeight",cellHeight);
		}

		if(Name == "UIPanel")
		{

			// Size and Center are written as one-element lists of X/Y dictionaries, the shape
			// DeserializeOnEditorMode reads.
			List<object> sizeP = new List<object> (); 
	
			Dictionary<string, object> to_add = new Dictionary<string, object>();
			to_add.Add ("X",Size.x);
			to_add.Add ("Y",Size.y);

			sizeP.Add(to_add);

			objJson.Add ("Size",sizeP);

			List<object> centerP = new List<object> (); 
	
			Dictionary<string, object> to_addC = new Dictionary<string, object>();
			to_addC.Add ("X",Center.x);
			to_addC.Add ("Y",Center.y);

			centerP.Add(to_addC);

			objJson.Add ("Center",centerP);

		}

		// Both collider kinds use the same Size and Center layout as the panel.
		if(Name == "BoxCollider" || Name == "BoxCollider2D")
		{

			List<object> sizeB = new List<object> (); 
	
			Dictionary<string, object> to_add = new Dictionary<string, object>();
			to_add.Add ("X",Size.x);
			to_add.Add ("Y",Size.y);

			sizeB.Add(to_add);

			objJson.Add ("Size",sizeB);

			List<object> centerB = new List<object> (); 
	
			Dictionary<string, object> to_addC = new Dictionary<string, object>();
			to_addC.Add ("X",Center.x);
			to_addC.Add ("Y",Center.y);

			centerB.Add(to_addC);

			objJson.Add ("Center",centerB);

		}

		return objJson;

	}

}
