/*
 * Turns one pickup object into one of four boost kinds and hands its pickup to the matching
 * helper. OnAwake builds the four helpers from manager, copies the chosen kind's spriteName into
 * both the sprite and the animation prefix, then hides the object. setSpriteName can switch the
 * kind later, CollisionDetected passes the object to the helper, and disattivaBoost undoes a
 * kind's effect on the player or manager.
 */
using UnityEngine;

public class BoostManager : AbstractBoost
{
	/// <summary>
	/// A value other than the four checked kinds leaves the sprite unchanged and makes collisions
	/// do nothing.
	/// </summary>
	public TipoBoost tipoboost;
	public AudioClip[] clipBoost;
	private Wasabi wasabi;
	private Magnete magnete;
	private Scudo scudo;
	private Monete2 monete2;
	

	public override void OnAwake ()
	{
		// The helpers must exist before the branch below, which reads their spriteName.
		wasabi = new Wasabi (manager);
		magnete = new Magnete (manager);
		scudo=new Scudo(manager);
		monete2=new Monete2(manager);

		if (tipoboost == TipoBoost.Wasabi) {
			sprite.spriteName = wasabi.spriteName;
			Anim.namePrefix = wasabi.spriteName;
		} else if (tipoboost == TipoBoost.Magnete) {
			sprite.spriteName =magnete.spriteName;
			Anim.namePrefix =magnete.spriteName;
			
		} else if (tipoboost == TipoBoost.Scudo) {
			sprite.spriteName =scudo.spriteName;
			Anim.namePrefix =scudo.spriteName;
			
		} else if (tipoboost == TipoBoost.Monete2) {
			sprite.spriteName =monete2.spriteName;
			Anim.namePrefix =monete2.spriteName;
			
		}

		// The pickup starts hidden right after setup until it is activated again.
		gameObject.SetActive (false);

	}

	/// <summary>
	/// isSushi picks one of two fixed local offsets for the player's effect animation. Wasabi moves
	/// wasabiAnimation and every other kind moves boostAnim; then the visuals are swapped as in
	/// OnAwake.
	/// </summary>
	public void setSpriteName (TipoBoost _tipoboost,bool isSushi) {
		tipoboost = _tipoboost;
		if (tipoboost == TipoBoost.Wasabi) {
			if(isSushi){
				manager.player.GetComponent<Player>().wasabiAnimation.transform.localPosition = new Vector3(5, 145, 0);
			}else{
				manager.player.GetComponent<Player>().wasabiAnimation.transform.localPosition = new Vector3(1, 93, 0);
			}
			
			sprite.spriteName = wasabi.spriteName;
			Anim.namePrefix = wasabi.spriteName;
		} else {
			if(isSushi){
				manager.player.GetComponent<Player>().boostAnim.transform.localPosition = new Vector3(5, 145, 0);
			}else{
				manager.player.GetComponent<Player>().boostAnim.transform.localPosition = new Vector3(25, 129, 0);
			}
			if (tipoboost == TipoBoost.Magnete) {
				sprite.spriteName =magnete.spriteName;
				Anim.namePrefix =magnete.spriteName;
			} else if (tipoboost == TipoBoost.Scudo) {
				sprite.spriteName =scudo.spriteName;
				Anim.namePrefix =scudo.spriteName;
			
			} else if (tipoboost == TipoBoost.Monete2) {
				sprite.spriteName =monete2.spriteName;
				Anim.namePrefix =monete2.spriteName;
			}
		}
	}

	public override void CollisionDetected ()
	{
		if (tipoboost == TipoBoost.Wasabi) {
			// The voice clip depends on the chosen character name. An unmatched name skips the
			// Wasabi helper entirely, and clipBoost needs at least ten entries for the oni_ninja
			// case.
			switch(Core.Instance.utente.CharacterChoose){
		
				case "sushi_normale":
					wasabi.setCollideDetection(gameObject, clipBoost[1]);
					break;
				case "oni_sumo":
					wasabi.setCollideDetection(gameObject, clipBoost[5]);
					break;
				case "sushi_ninja":
					wasabi.setCollideDetection(gameObject, clipBoost[3]	);
					break;
				case "sushi_cappello":
					wasabi.setCollideDetection(gameObject, clipBoost[2]);
					break;
				case "oni_cappello":
					wasabi.setCollideDetection(gameObject, clipBoost[4]	);
					break;
				case "sushi_geisha":
					wasabi.setCollideDetection(gameObject, clipBoost[6]);
					break;
				case "sushi_vecchio":
					wasabi.setCollideDetection(gameObject, clipBoost[7]);
					break;
				case "oni_samurai":
					wasabi.setCollideDetection(gameObject, clipBoost[8]);
					break;
				case "oni_ninja":
					wasabi.setCollideDetection(gameObject, clipBoost[9]	);
					break;
			}
		} else if (tipoboost == TipoBoost.Magnete) {
			magnete.setCollideDetection (gameObject, null);
		} else if (tipoboost == TipoBoost.Scudo) {
			scudo.setCollideDetection(gameObject,null);
		} else if (tipoboost == TipoBoost.Monete2) {
			monete2.setCollideDetection(gameObject, null);
		}
	}
	/// <summary>
	/// Wasabi has nothing to undo here; Magnete disables the player's boost collider, while Scudo
	/// and Monete2 clear flags on manager.
	/// </summary>
	public void disattivaBoost(TipoBoost type){
		if (type == TipoBoost.Wasabi) {
			
		} else if (type == TipoBoost.Magnete) {
			manager.player.GetComponent<Player>().boost.gameObject.GetComponent<CircleCollider2D>().enabled=false;
		} else if (type == TipoBoost.Scudo) {
			manager.scudoAttivo=false;
		} else if (type == TipoBoost.Monete2) {
			manager.monete2Attivo=false;
		}

	}

}
