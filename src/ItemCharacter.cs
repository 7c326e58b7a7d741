/*
 * Holds an owned character as ID, name and icon. It is built from a shop MarketItem or filled from
 * a string-keyed dictionary, and Serialize writes the same keys back so the two round-trip.
 * getMarketItem finds the shop entry again by ID.
 */
using System;
using System.Collections.Generic;

public class ItemCharacter 
{
    public int ID;
    public string name;
    public string iconName;
    
    public ItemCharacter() {
    
    } 
    
         public ItemCharacter(MarketItem item)
        {
            ID = item.ID;
            name = item.name;
            iconName = item.picImage;
        }
    
        public void Deserialize(object data)
        {
            // data must be a Dictionary<string, object>; anything else leaves dt null and the
            // first lookup throws. A missing key leaves that field unchanged.
            Dictionary<string, object> dt = data as Dictionary<string, object>;
            object _tmp;
            if (dt.TryGetValue("ID", out _tmp))
                ID = Convert.ToInt32(_tmp);
            if (dt.TryGetValue("Name", out _tmp))
                name = Convert.ToString(_tmp);
            if (dt.TryGetValue("IconName", out _tmp))
                iconName = Convert.ToString(_tmp);

        }
    
        public object Serialize()
        {
            Dictionary<string, object> dt = new Dictionary<string, object>();
            dt.Add("ID", ID);
            dt.Add("Name", name);
            dt.Add("IconName", iconName);

            return dt;
        }

        /// <summary>
        /// Returns null when the shop's character list has no item with this ID.
        /// </summary>
        public MarketItem getMarketItem()
        {
            return Core.Instance.market.characters.getItemFromID(ID);
        }

}
