/*
 * Keeps the player's owned boosts with lookups by boost type and a digit string of IDs and levels.
 * It also has a merge helper that decides, by ID and unlocked level, whether an incoming boost
 * overrides a stored entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class ListItemBoost : List<ItemBoost>
{
    public bool getTipoBoost(TipoBoost tipo)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].tipoboost == tipo)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the level of the first entry of that type, or -1 when the type is not owned.
    /// </summary>
    public int getLevelByTipoBoost(TipoBoost tipo)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].tipoboost == tipo)
            {
                return this[i].LevelUnlocked;
            }
        }
        return -1;
    }

    /// <summary>
    /// Joins each entry's ID and then its level with no separator, in list order: ID 3 at level 2
    /// followed by ID 5 at level 1 gives "3251".
    /// </summary>
    public string getIDforEncryption()
    {
        StringBuilder s = new StringBuilder();
        for(int a =0; a < this.Count; a++)
        {
            s.Append(this[a].ID.ToString());
            s.Append(this[a].LevelUnlocked.ToString());
        }
        return s.ToString();
    }

    /// <summary>
    /// Matches on ID, name and icon together and returns the stored instance, not the argument.
    /// </summary>
    public ItemBoost itemExist(ItemBoost item)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].ID == item.ID && this[i].name == item.name && this[i].iconName == item.iconName)
            {
                return this[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Mayor means a has the higher level and Minor means the lower one.
    /// </summary>
    public BoostLevelDifferent CompareItem(ItemBoost a, ItemBoost b)
    {
        if (a.LevelUnlocked == b.LevelUnlocked)
            return BoostLevelDifferent.Equals;

        if (a.LevelUnlocked > b.LevelUnlocked)
            return BoostLevelDifferent.Mayor;
        
        return BoostLevelDifferent.Minor;
    }

    /// <summary>
    /// For each entry with the same ID, count gains one for the match and one more when the stored
    /// level is lower than Boost's (or, with isLocal, higher). index marks such an entry or an
    /// equal-level one. Removal happens only when count exceeds 1. Example: stored 1 and incoming 2
    /// gives count 2, removal, true. Equal levels give count 1, true, and no removal. Stored 3 with
    /// isLocal false leaves index -1 and returns false.
    /// </summary>
    public bool Replace(ItemBoost Boost, bool isLocal)
    {
        int index = -1;
        int count = 0;
        for (int i = 0; i < this.Count; i++)
        {
            if (this[i].ID == Boost.ID)
            {
                count++;
                if (this[i].LevelUnlocked < Boost.LevelUnlocked)
                {
                    count++;
                    index = i;
                    Debug.Log(this[i].LevelUnlocked);
                }
                else if (this[i].LevelUnlocked == Boost.LevelUnlocked)
                {
                    index = i;
                    Debug.Log(this[i].LevelUnlocked);
                }
                if (isLocal)
                {
                    if (this[i].ID == Boost.ID)
                    {
                        if (this[i].LevelUnlocked > Boost.LevelUnlocked)
                        {
                            Debug.Log(Boost.ID+" "+Boost.name+" "+Boost.LevelUnlocked);
                            count++;
                            index = i;
                        }
                    }
                }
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
