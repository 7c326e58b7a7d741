/*
 * Fills one market item card. Instantiate reads the item stored by setItem, cast to MarketItem,
 * and sets the sprite, price, description, locked overlay, level pips and buy button. The buy and
 * restore buttons pass the item to MarketManager, and showDescription swaps between picture and
 * description.
 */
using UnityEngine;

public class PurchasePrefab : AbstractPrefab{
	public UISprite picture;
	public UILabel levelPrice;
	public UILabel description;
	
	public GameObject lev1;
	public GameObject lev2;
	public GameObject lev3;
	public GameObject leveling;
	public GameObject locked;
	public GameObject buyButton;
	public GameObject restore;
	public UILabel buyOrRestore;
	
	int level = 1;
	bool image = true;
	
	public void setItem(MarketItem item){
		this.item = item;
	}
	
	public override void Instantiate(){
		// Sprite name is picImage with "_market" appended, so "x" becomes "x_market".
		picture.spriteName = ((MarketItem) item).picImage + "_market";
		
		buyButton.SetActive(true);
		leveling.SetActive(true);		
		
		// Hides the buy button once the item reaches its maximum level.
		if(item.currentLevel >= ((MarketItem) item).maxLevel){
			buyButton.SetActive(false);
		}
		
		if(((MarketItem) item).maxLevel == 1){
			leveling.SetActive(false);
			levelPrice.text = ((MarketItem) item).levelPrices[0];
		}else{
			// Multi-level items index prices by current level, so an item at level 1 shows
			// levelPrices[1]; single-level items show levelPrices[0].
			levelPrice.text = ((MarketItem) item).levelPrices[item.currentLevel];
		}

		description.text = Localization.Get(((MarketItem) item).description);		
	
		// The locked overlay shows only for a level-0 item that is not fromStore.
		if (item.currentLevel == 0 && !((MarketItem) item).fromStore){
			locked.SetActive(true);
		}else{
			locked.SetActive(false);
		}
		
		// Level 3 shows lev2 and lev3, level 2 only lev2, and level 1 neither; lev1 is never
		// switched here and other levels leave the pips unchanged.
		if (item.currentLevel == 3){
			lev2.SetActive(true);
			lev3.SetActive(true);
		}else if(item.currentLevel == 2){
			lev2.SetActive(true);
			lev3.SetActive(false);
		}else if(item.currentLevel == 1){
			lev2.SetActive(false);
			lev3.SetActive(false);
		}
		
		// The No ads item cannot be bought when the user already has the full version.
		if(item.name.Equals("No ads") && Core.Instance.utente.isFull){
			buyButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Each call flips between showing the picture and showing the description.
	/// </summary>
	public void showDescription(){
		if(image){
			image = false;
			picture.gameObject.SetActive(false);
			description.gameObject.SetActive(true);
		}else{
			image = true;
			picture.gameObject.SetActive(true);
			description.gameObject.SetActive(false);
		}
	}
	
	public void buyBoost(){
		((MarketManager) Core.Instance.manager).buyBoost(item as MarketItem);
		
	}
	
	public void restorePurchase(){
		((MarketManager) Core.Instance.manager).restorePurchase(item as MarketItem);
	}
}
