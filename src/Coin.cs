/*
 * Collectible coin that is placed above the spawn point and accelerates toward the player after
 * entering a magnet collider. On contact with the player it hides itself, plays its sound, flashes
 * the coin icon and adds money. Both the pull and the pickup pause while the manager's
 * caughtBySticks flag is set.
 */
using UnityEngine;

public class Coin : AbstractObjectScene {

	private GameplayManager manager;
	private UISprite sprite;
	private UISpriteAnimation anim;
	private int bordoCoin;
	private bool attraction;
	private int tempo;
	private double coinSpeed = 0.5;

	void Awake(){
		this.sprite = this.GetComponent<UISprite>();
		this.anim = this.GetComponent<UISpriteAnimation>();
		// Half the sprite width minus 1, so setPosition keeps the whole coin inside the screen
		// edges.
		this.bordoCoin = this.sprite.width/2 - 1;

		this.manager = Core.Instance.manager as GameplayManager;
	}

	void FixedUpdate(){
		if(this.attraction && !this.manager.caughtBySticks){
			// Speed grows with the square of the fixed steps since attraction began: at step 100
			// it is 0.0001 × 10000 = 1 unit per step.
			this.coinSpeed = 0.0001f * System.Math.Pow(this.tempo,2);
			this.transform.position = Vector3.MoveTowards(this.transform.position,this.manager.player.transform.position,(float)this.coinSpeed);
			this.tempo++;
		}
	}

	void OnTriggerEnter2D( Collider2D coll ){
		if(coll.gameObject.tag == "MagneteCollider")
		{
			this.attraction = true;
		}
		else if ( coll.gameObject.tag == "Player" && !this.manager.caughtBySticks) {
			this.CollisionDetected();
		}
	}
	
	public override void CollisionDetected(){

		this.gameObject.SetActive(false);
		this.GetComponent<AudioButton>().PlaySound();
		this.manager.flashCoin.SetActive(true);
		if(this.manager.isSushi)
		{
			this.manager.flashCoin.transform.localPosition = new Vector3(-2,89,0);
		}
		else
		{
			this.manager.flashCoin.transform.localPosition = new Vector3(7,106,0);
		}
		if(this.manager.monete2Attivo){
			// The coin-doubling boost adds 2 instead of 1.
			Core.Instance.utente.money+=2;
		}
		else{
			Core.Instance.utente.money++;
		}
		// Resets the magnet state so the coin starts fresh when setPosition reactivates it.
		this.attraction = false;
		this.tempo = 0;
		coinSpeed = 0.5;
		this.manager.disattivaFlashCoin();
	}

	public void setPosition(){
		// x is random between the screen edges inset by bordoCoin; y is a third of a gap above
		// spawnPos, under the background transform.
		this.manager.SetPositionObject(this.gameObject,0,new Vector3(Random.Range(this.manager.leftScreen + this.bordoCoin,this.manager.rightScreen - this.bordoCoin),this.manager.spawnPos + this.manager.gapSize/3,0),new Vector3(1,1,1),true,this.manager.background.transform);
		this.gameObject.SetActive(true);
	}
}
