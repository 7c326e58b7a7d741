/*
 * List of Friend with a linear search by ID that returns the first match, or null.
 */
using System.Collections.Generic;

public class ListFriend : List<Friend>
{

	public Friend getFriendByFBID(string id)
	{
		for(int i  = 0; i < this.Count; i++)
		{
			if(this[i].ID == id)
			{
				return this[i];
			}
		}

		// se la lista non contiene l'amico
		return null;
	}
	
	public Friend getIDByPosition(int pos)
	{
		return null;
	}
}
