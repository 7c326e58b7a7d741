/*
 * Forwards each 2D trigger enter and exit on this object to GameplayManager.collisionManager.
 * Before forwarding an enter, it disables a "Bacchette" stick whose downToHell flag is set and
 * clears that flag.
 */
using UnityEngine;


public class CollisionDetection : MonoBehaviour {
	
	public GameplayManager gameplayManager;
	
	void OnTriggerEnter2D( Collider2D collision ){
		if(collision.tag == "Bacchette"){
			if(collision.GetComponent<Sticks>().downToHell){
				collision.gameObject.SetActive(false);
				collision.GetComponent<Sticks>().downToHell = false;
			}
		}
		this.gameplayManager.collisionManager(this.gameObject,collision.gameObject,CollisionType.Enter);
	}
	
	void OnTriggerExit2D( Collider2D collision ){
		this.gameplayManager.collisionManager(this.gameObject,collision.gameObject,CollisionType.Exit);
	}
	
	void OnTriggerStay2D( Collider2D collision ){
	}
	
}
