/*
 * Boost owned by the user: id, name, icon, unlocked level and kind, converted from and to
 * dictionaries and MarketItem. Deserialize and the MarketItem constructor derive the kind from the
 * name; only setItemBoost sets it directly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ItemBoost {
	
	
	public int ID;
	public string name;
	public string iconName;
	public int LevelUnlocked;
	public TipoBoost tipoboost;
	
	public ItemBoost(){
		
	}
	
	public ItemBoost(MarketItem boost){
		ID = boost.ID;
		name = boost.name;
		iconName = boost.picImage;
		LevelUnlocked = boost.currentLevel;
		tipoboost = this.getTipoBoost(this.name);
	}
	
	public void Deserialize( object data ) {
		Dictionary<string,object> itemList = data as Dictionary<string,object>;
		object value;
		// Each key that is missing leaves the field's previous value. If data isn't a
		// Dictionary<string,object>, the cast yields null and the first lookup throws.
		if (itemList.TryGetValue ("ID", out value)) {
			ID = Convert.ToInt32(value);
		}
		
		object nameValue;
		if (itemList.TryGetValue ("Name", out nameValue)) {
			name = Convert.ToString(nameValue);
		}
		
		object iconValue;
		if (itemList.TryGetValue ("IconName", out iconValue)) {
			iconName = Convert.ToString(iconValue);
		}
		
		object levelValue;
		if (itemList.TryGetValue ("LevelUnlocked", out levelValue)) {
			LevelUnlocked = Convert.ToInt32(levelValue);
		}
		
		tipoboost = this.getTipoBoost(this.name);
	}
	
	public void setItemBoost(int id, string name, string iconName, int level, TipoBoost type){
		ID = id; 
		this.name = name; 
		this.iconName = iconName; 
		LevelUnlocked = level;
		tipoboost = type;
	}
	
	public object Serialize(){
		Dictionary<string,object> itemArray = new Dictionary<string,object>( );
		itemArray.Add ("ID", ID);
		itemArray.Add ("Name", name);
		itemArray.Add ("IconName", iconName);
		// The clamp is written back into the field, so serializing a level 5 boost leaves this
		// object at level 3 too.
		if(this.LevelUnlocked > 3)
		{
			this.LevelUnlocked = 3;
		}
		itemArray.Add ("LevelUnlocked", LevelUnlocked);
		return itemArray;
	}
	
	private TipoBoost getTipoBoost(string name){
		// Any name not listed, including null, falls back to Wasabi.
		TipoBoost tipo = TipoBoost.Wasabi;
		switch(name){
		case "jump2":
			tipo = TipoBoost.SaltoX2;
			break;
		case "coin2":
			tipo = TipoBoost.Monete2;
			break;
		case "shield":
			tipo = TipoBoost.Scudo;
			break;
		case "magnet":
			tipo = TipoBoost.Magnete;
			break;
		case "wasabi":
			tipo = TipoBoost.Wasabi;
			break;
		case "cannon":
			tipo = TipoBoost.Cannon;
			break;
		}
		return tipo;
	}
	
	public MarketItem getMarketItemBoost(){
		// Looks the item up in the market's boost list by ID and sets its currentLevel to this
		// boost's level before returning it.
		MarketItem item = Core.Instance.market.boosts.getItemFromID(this.ID);
		item.currentLevel = this.LevelUnlocked;
		return item;
	}
}
