/*
 * Ranking rows with a lookup that returns the player of the first row at a given position, or
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListRank : List<Rank> {

    public AbstractPlayer GetFriendByPosition(int position)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].player.position == position)
                return this[i].player;
                
        }

        return null;
    }
}
