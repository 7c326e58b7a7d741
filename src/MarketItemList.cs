/*
 * Shop item list with lookups by store code or ID and in-place level updates.
 */
using System;
using System.Collections.Generic;

public class MarketItemList : List<MarketItem>
{
    /// <summary>
    /// Returns the first item whose marketCode equals the argument, or null. An item with a null
    /// marketCode makes Equals throw.
    /// </summary>
    public MarketItem getFromMktCode(string androidMktCode)
    {
        for (int i = 0; i < this.Count; i++)
        {
            if (this[i].marketCode.Equals(androidMktCode))
                return this[i];
        }
        return null;
    }

    /// <summary>
    /// Every entry with the same name is replaced by this instance, not just the first.
    /// </summary>
    public void itemUpgraded(MarketItem item)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].name == item.name)
            {
                this[i] = item;
            }
        }
        
    }

    /// <summary>
    /// Raises currentLevel by one on every item with that ID; the overload below sets it outright.
    /// </summary>
    public void unlockByID(int ID)
    {
        for (int i = 0; i < this.Count; i++)
        {
            if (this[i].ID == ID)
            {
                this[i].currentLevel++;
            }
        }
    }

    public void unlockByID(int ID, int newLevel)
    {
        for (int i = 0; i < this.Count; i++)
        {
            if (this[i].ID == ID)
            {
                this[i].currentLevel = newLevel;
            }
        }
    }


    public MarketItem getItemFromID(int ID)
    {
        for (int i=0; i < this.Count; i++)
        {
            if (this[i].ID == ID)
                return this[i];
        }
        return null;
    }

}
