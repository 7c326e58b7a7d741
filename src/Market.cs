/*
 * Builds the shop catalogue at construction from three text resources, filling the boost,
 * character and coin lists. Each resource is parsed as JSON whose top-level object holds the item
 * array under a key equal to the resource name. Boost items carry prices per level. Character and
 * coin items carry one price, and coin items are also flagged as store purchases and get a
 * localized price and a value.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Market
{
    public const string fileBoost = "MarketBoost";
    public const string fileChar = "CharactersBoost";
    public const string fileMoney = "MoneyBoost";

    public MarketItemList boosts;
    public MarketItemList characters;
    public MarketItemList money;


    public Market()
    {
        deserializeBoost(fileBoost);
        deserializeCharAndMoney(false, fileChar);
        deserializeCharAndMoney(true, fileMoney);
    }

    public void deserializeBoost(string s)
    {
        boosts = new MarketItemList();
        // For a TextAsset, ToString yields its text, which GSJson then parses.
        string json = Resources.Load(s).ToString();
        Dictionary<string, object> all = GSJson.Deserialize(json) as Dictionary<string, object>;
        object _boost;
        List<object> setBoost = new List<object>();
        // A missing key leaves the list empty, so the catalogue simply has no boosts.
        if (all.TryGetValue(s, out _boost))
            setBoost = (List<object>)_boost;
        for (int i = 0; i < setBoost.Count; i++)
        {
            Dictionary<string, object> ele = (Dictionary<string, object>)setBoost[i];
            MarketItem item = new MarketItem();
            // Fields are read with the indexer, so an entry lacking any of these keys throws
            // KeyNotFoundException.
            item.ID = Convert.ToInt32(ele["ID"]);
            item.name = Convert.ToString(ele["Name"]);
            item.description = Convert.ToString(ele["Description"]);
            item.picImage = Convert.ToString(ele["picImage"]);

            // Four slots, of which the first three are filled from liv1price to liv3price. Prices
            // stay strings; MarketDialog parses the one at currentLevel.
            item.levelPrices = new string[4];
            item.levelPrices[0] = Convert.ToString(ele["liv1price"]);
            item.levelPrices[1] = Convert.ToString(ele["liv2price"]);
            item.levelPrices[2] = Convert.ToString(ele["liv3price"]);
            item.maxLevel = Convert.ToInt32(ele["maxLevel"]);
            item.marketCode = Convert.ToString(ele["marketCode"]);

            boosts.Add(item);            
        }
    }
    
    
    public void deserializeCharAndMoney(bool b, string s)
    {
        // b selects which list is recreated and filled: true for coins, false for characters.
        if (b)
            money = new MarketItemList();
        else
            characters = new MarketItemList();
        string json = Resources.Load(s).ToString();
        Dictionary<string, object> all = GSJson.Deserialize(json) as Dictionary<string, object>;
        object _boost;
        List<object> setBoost = new List<object>();
        if (all.TryGetValue(s, out _boost))
            setBoost = (List<object>)_boost;
        for (int i = 0; i < setBoost.Count; i++)
        {
            Dictionary<string, object> ele = (Dictionary<string, object>)setBoost[i];
            MarketItem item = new MarketItem();
            item.ID = Convert.ToInt32(ele["ID"]);
            item.name = Convert.ToString(ele["Name"]);
            item.fromStore = b;
            item.description = Convert.ToString(ele["Description"]);
            item.picImage = Convert.ToString(ele["picImage"]);

            item.levelPrices = new string[1];
            // For coin items the price text is used as a localization key, so the displayed price
            // comes from Localization.
            if (b)
                item.levelPrices[0] = Localization.Get(Convert.ToString(ele["liv1price"]));
            else
                item.levelPrices[0] = Convert.ToString(ele["liv1price"]);
            item.marketCode = Convert.ToString(ele["marketCode"]);
            item.maxLevel = Convert.ToInt32(ele["maxLevel"]);
            if (b)
            {
                item.value = Convert.ToString(ele["value"]);
                money.Add(item);
            }
            else
                characters.Add(item);
                   
        }
    }
}
