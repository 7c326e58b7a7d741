/*
 * One star of the daily bonus row; each setter shows exactly one of the Bonus, Past and Next
 * objects and hides the other two.
 */
using UnityEngine;

public class DailyBonusStar : MonoBehaviour
{
	public GameObject Bonus;
	public GameObject Past;
	public GameObject Next;
	
	public void setBonus ()
	{
		this.Past.SetActive (false);
		this.Next.SetActive (false);
		this.Bonus.SetActive (true);
	}
	
	public void setPast ()
	{
		this.Past.SetActive (true);
		this.Next.SetActive (false);
		this.Bonus.SetActive (false);
	}
	
	public void setNext ()
	{
		this.Past.SetActive (false);
		this.Next.SetActive (true);
		this.Bonus.SetActive (false);
	}
}
