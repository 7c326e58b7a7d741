/*
 * Friend record filled from the game server (Deserialize), from a social friends-list entry
 * (DeserializeFromFB) or as a copy of another Friend.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Friend : AbstractPlayer {
	
	public bool isNull =  false;

	public Friend (){
	}

	public Friend ( Friend p ){
		// A null ID or picture on the source leaves this copy's own value unchanged.
		if(p.ID != null) this.ID = p.ID;
		this.IDSocial = p.IDSocial;
		this.IDJusAPI = p.IDJusAPI;
		this.username = p.username;
		if(p.picture != null)
		{
			this.picture = p.picture;
		}
		this.urlpicture = p.urlpicture;
		this.hscore = p.hscore;
		this.position = p.position;
	}
	
	public override void Deserialize(object data) {
		Dictionary<string,object> itemList = (Dictionary<string, object>)data;

		// Reads the keys directly, so a missing key throws instead of leaving a default.
		this.ID = Convert.ToString(itemList["FBID"]);
		this.username = Convert.ToString(itemList["Username"]);
		this.urlpicture = Convert.ToString(itemList["Avatar"]);
	}

	public override void DeserializeFromFB(object data) {
		Dictionary<string,object> itemList = (Dictionary<string, object>)data;
		// Only the presence of "installed" is checked, not its value; entries without it are
		// flagged isNull so callers drop them.
		if(itemList.ContainsKey("installed")){
			this.ID = "" + itemList["id"];
			this.username = "" + itemList["name"];

			object pictureEntry;
			if (itemList.TryGetValue("picture", out pictureEntry)) {
				object picObject = ((Dictionary<string, object>)pictureEntry)["data"];
				Dictionary<string,object> pictureData = (Dictionary<string, object>)picObject;
				this.urlpicture = "" + pictureData["url"];
			}
			// Placeholder score from 0 to 99, because Range excludes its int maximum.
			this.hscore = UnityEngine.Random.Range(0,100);
		}else{
			this.isNull = true;
		}
	}
	
}
