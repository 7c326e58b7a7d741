/*
 * Runs the daily bonus dialog. setStars marks the star row and shows the award, earnAward posts
 * the reward request, and BonusCallback credits the coins. The view moves from menu1 to menu2,
 * then to the loading view, and then either closes or shows menu3.
 */
using UnityEngine;

public class DailyBonus : MonoBehaviour
{
	public DailyBonusStar[] stars;
	public UILabel awardLabel;
	private int award;
	public bool bonusSet = false;
	public GameObject menu1;
	public GameObject menu2;
	public GameObject menu2loading;
	public GameObject menu3;
	
	public void setStars(int activeStar, int award){
		this.award = award;
		for (int i = 0; i < this.stars.Length; i++) {
			// Once the active star is found, every later star is marked next. For activeStar 3 of
			// 5 the row is past, past, bonus, next, next. bonusSet is not reset here, so a second
			// call marks every star next.
			if(this.bonusSet){
				this.stars[i].setNext();
			}
			else{
				if (i + 1 == activeStar) {
					this.stars[i].setBonus();
					awardLabel.text = this.award.ToString();
					this.bonusSet = true;
				} else {
					this.stars[i].setPast();
				}
			}
		}
		this.gameObject.SetActive(true);
	}
	
	public void showAward(){
		this.menu1.SetActive(false);
		this.menu2.SetActive(true);
	}
	
	public void earnAward(){
		this.menu2.SetActive(false);
		this.menu2loading.SetActive(true);
		ListMap request = new ListMap();
		request.Add("IDSocial",Core.Instance.utente.IDSocial);
		request.Add("IDUserSocial",Core.Instance.utente.UiD);
		
		byte[] data = GSJson.Serialize(request);
		HTTPRequest.Instance.Send("reward",MetodoHTTP.POST,data,null,BonusCallback,ErrorCallback,false);
		
	}
	
	private void BonusCallback( BSResponse response )
	{
		this.menu2loading.SetActive(false);
		// Status 422 is credited the same as 200. The bonus is flagged as collected and the start
		// manager's collider is disabled.
		if(response.Status == 200 || response.Status == 422){
			Core.Instance.utente.money += this.award;
			PlayerPrefs.SetString("BonusCollected","True");
			this.gameObject.SetActive(false);
			((StartManager)Core.Instance.manager).cCollider.enabled = false;
			((StartManager)Core.Instance.manager).isStarCollected = true;
		}
		else
		{
			this.menu3.SetActive(true);
		}
	}
	
	/// <summary>
	/// Declining marks the bonus as collected without crediting any coins.
	/// </summary>
	public void rinuncia(){
		PlayerPrefs.SetString("BonusCollected","True");
		this.gameObject.SetActive(false);
	}
	
	private void ErrorCallback( bool b){
		this.gameObject.SetActive(false);
	}
}
