/*
 * Keeps owned characters with an ID digit string, an exact-match check and a cleanup for duplicate
 * IDs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class ListItemCharacter : List<ItemCharacter>
{
    /// <summary>
    /// IDs are joined with no separator: 2 then 10 gives "210".
    /// </summary>
    public string getIDforEncryption()
    {
        StringBuilder s = new StringBuilder();
        for(int i = 0; i < this.Count; i++)
        {
            s.Append(this[i].ID.ToString());
        }
        return s.ToString();
    }

    public bool itemExist(ItemCharacter Item)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].ID == Item.ID && this[i].name == Item.name && this[i].iconName == Item.iconName)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// index ends on the last entry with Character's ID, and that entry is removed only when two or
    /// more share the ID. Returns true whenever any match exists.
    /// </summary>
    public bool Replace(ItemCharacter Character)
    {
        int index = -1;
        int count = 0;
        for (int i = 0; i < this.Count; i++)
        {
            if (this[i].ID == Character.ID)
            {
                    index = i;
                    count++;
            }
        }
        if (index != -1)
        {
            if (count > 1)
            {
                this.RemoveAt(index);
            }
            return true;
        }

        return false;
    }
}
