/*
 * Shop entry fields filled by Market: text, store code, price strings per level and the level cap.
 */
using UnityEngine;

public class MarketItem : AbstractItem
{
    public string description;
    public string marketCode;
    public string value;
    public string[] levelPrices;
    public bool fromStore;
    public int maxLevel;
}
