using UnityEngine;

/// <summary>
/// Wasabi power-up: on pickup makes the player pass through sticks and launches it to the jump
/// limit.
/// </summary>
public class Wasabi {
	
	private GameplayManager manager;
	public string spriteName = "wasabi_animation";
	
	public Wasabi(){}
	
	public Wasabi(GameplayManager manager){
		this.manager = manager;
	}
	
	////////////////////////////////////////////////////////////////////        BOOST METHODS      ////////////////////////////////////////////
	public void setCollideDetection(GameObject obj, AudioClip clip){
		// A pickup touched after being caught by sticks is ignored.
		if(!manager.caughtBySticks){
			//Setta il collider che ha causato la collisione in false
			obj.collider2D.enabled = false;
			//Attiva il booleano del wasabi
			manager.wasabiActive = true;
			
			//Setta il collider del player come trigger
			manager.player.GetComponent<BoxCollider2D>().isTrigger = true;
			
			//Attiva l'animazione del wasabi sul player
			manager.player.GetComponent<Player>().wasabiAnimation.SetActive(true);
			
			//Attiva il collider del blocco
			manager.ActivateBlockCollider(true);
			
			// Active tweens are stopped before the new MoveTo so the boost jump is not fought by
			// an earlier bounce.
			manager.isColliding = false;
			
			//Ferma i tween attivi sul player
			iTween.Stop(manager.player);
			
			//Riproduce il clip se presente, altrimenti il suono dell'AudioButton dell'oggetto
			if(clip != null){
				if(Core.Instance.AudioSet){
					NGUITools.PlaySound(clip,0.5f);
				}
			}else{
				obj.GetComponent<AudioButton>().PlaySound();
			}

			
			
			//Disattiviamo l'oggetto wasabi
			obj.SetActive(false);
			
			//Avvia l'animazione sushi-wasabi del player
			manager.prefabAnimation(manager.player.GetComponent<UISpriteAnimation>(),"sushi-wasabi",true,false,12);
			
			// A 0.05 second linear move to jumpLimit; bounceCompletedBoost on the manager runs
			// when it ends.
			iTween.MoveTo(manager.player, iTween.Hash("y", manager.jumpLimit, "time" , 0.05f, "isLocal", true, "easetype", "linear",
			                                                     "onComplete", "bounceCompletedBoost", "onCompleteTarget" , this.manager.gameObject));
		}
	}
}
