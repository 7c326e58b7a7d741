/*
 * Stores one challenge against a friend: ids, status, win and loss counts, both scores and the
 * prize. ListChallenges adds a lookup by the challenger's ID. The copy constructor and
 * setChallenger give each challenge its own new Friend object built from the source.
 */
using UnityEngine;
using System.Collections.Generic;

public class Challenge {
	public Friend challenger;
	public string idChall;
	public string challStatus;
	public string View;
	public int wonChall;
	public int lostChall;
	public int userScore;
	public int challScore;
	public int userPrize;
	public bool isReceived;
	/// <summary>
	/// Stays true unless a constructor sees userPrize &gt;= 0, so a negative prize means none is
	/// pending; a prize of 0 still counts as uncollected.
	/// </summary>
	public bool prizeCollected = true;
	
	public Challenge ()
	{
		this.challenger = new Friend();
	}
	
	/// <summary>
	/// Copies everything except View; prizeCollected is recomputed from userPrize, not copied.
	/// c.challenger is passed to the Friend copy constructor, which reads its fields.
	/// </summary>
	public Challenge (Challenge c)
	{
		if(c.idChall != null)
			this.idChall = c.idChall;
		if(c.challStatus != null)
			this.challStatus = c.challStatus;
		this.wonChall = c.wonChall;
		this.lostChall = c.lostChall;
		this.userScore = c.userScore;
		this.challScore = c.challScore;
		this.userPrize = c.userPrize;
		if(this.userPrize >= 0)
		{
			this.prizeCollected = false;
		}
		this.setChallenger(c.challenger);
		this.isReceived = c.isReceived;
	}
	
	/// <summary>
	/// Leaves challenger null, so setChallenger has to run before ToString or a getChallengeByFBID
	/// search reaches this entry.
	/// </summary>
	public Challenge (string idChall, string challStatus, int wonChall, int lostChall, int userScore, int challScore, int userPrize)
	{
		this.idChall = idChall;
		this.challStatus = challStatus;
		this.wonChall = wonChall;
		this.lostChall = lostChall;
		this.userScore = userScore;
		this.challScore = challScore;
		this.userPrize = userPrize;
		if(this.userPrize >= 0)
		{
			this.prizeCollected = false;
		}
	}
	
	public void setChallenger(Friend f)
	{
		this.challenger = new Friend(f);
	}
	
	public void setChallenger(string id, int idSocial, string username, Texture2D picture, string pictureUrl)
	{
		Friend f = new Friend();
		f.ID = id;
		f.IDSocial = idSocial;
		f.username = username;
		f.picture = picture;
		f.urlpicture = pictureUrl;
		this.setChallenger(f);
	}
	
	public void Deserialize(object data)
	{
		Dictionary<string,object> itemList = (Dictionary<string, object>)data;
	}
	
	public override string ToString ()
	{
		return this.challenger.ToString();
	}
	
}

public class ListChallenges : List<Challenge> {
	public Challenge getChallengeByFBID(string id)
	{
		for(int i  = 0; i < this.Count; i++)
		{
			// Returns the first challenge whose challenger ID matches, comparing by value; a null
			// challenger or ID at an earlier index throws.
			if(this[i].challenger.ID.Equals(id))
			{
				return this[i];
			}
		}
		return null;
	}

}
