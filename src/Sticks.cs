/*
 * Moves the sticks each physics step by GameplayManager.sticksSpeed: upward normally, and downward
 * at four times that speed once wasabi is active, a state this class never resets. While the
 * player is caught, the sticks freeze on the caught sprite and hide the player's wasabi and boost
 * effects. Touching the player while still rising reports the hit to the manager.
 */
using UnityEngine;

public class Sticks : MonoBehaviour {
	GameplayManager gameplayManager;
	
	UISpriteAnimation anim;
	UISprite sprite;
	
	/// <summary>
	/// Once true, the sticks move down and no longer report hits.
	/// </summary>
	public bool downToHell;
	
	void Start () {
		anim = this.GetComponent<UISpriteAnimation>();
		sprite = this.GetComponent<UISprite>();
		gameplayManager = (GameplayManager) Core.Instance.manager;
	}
	
	void FixedUpdate () {
		// Pausing stops both movement and the animation.
		if(!gameplayManager.pause){
			if(gameplayManager.wasabiActive){
				downToHell = true;
			}
			
			if(!downToHell){
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + gameplayManager.sticksSpeed);
			}
			else{
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 4*gameplayManager.sticksSpeed);
			}
			
			if(!gameplayManager.caughtBySticks){
				if(anim.enabled != true){
					anim.enabled = true;
				}
			}
			else{
				
				if(gameplayManager.player.GetComponent<Player>().wasabiAnimation.activeInHierarchy){
					gameplayManager.player.GetComponent<Player>().wasabiAnimation.SetActive(false);
				}
				gameplayManager.player.GetComponent<Player>().boost.gameObject.SetActive(false);
				
				anim.enabled = false;
				sprite.spriteName = "sushi-preso";
				sprite.MakePixelPerfect();
			}
		}
		else{
			anim.enabled = false;
		}
    }
	
	void OnTriggerEnter2D (Collider2D coll){
		if(coll.gameObject.tag =="Player" && !downToHell){
			gameplayManager.hitBySticks(this.gameObject);
		}
	}
}
