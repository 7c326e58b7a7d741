/*
 * Base class for boost objects in a scene: Awake caches the sprite, animation and gameplay
 * manager, then calls the OnAwake hook, and setPosition places the boost at a random x within the
 * screen bounds and activates it.
 */
using UnityEngine;

public abstract class AbstractBoost : AbstractObjectScene {

	protected UISprite sprite;
	protected UISpriteAnimation Anim;
	protected int bordoBoost;
	protected GameplayManager manager;
	
	void Awake(){
		sprite = GetComponent<UISprite>();
		Anim = GetComponent<UISpriteAnimation>();
		// Half the sprite width minus one (integer division), e.g. width 64 gives 31, so the
		// random x keeps the whole sprite on screen.
		bordoBoost = sprite.width/2 - 1;
		manager = Core.Instance.manager as GameplayManager;
		OnAwake();
	}
	
	public virtual void OnAwake(){
	}
	
	public void setPosition(){
		manager.SetPositionObject(gameObject, 0, new Vector3(Random.Range(manager.leftScreen + bordoBoost, manager.rightScreen - bordoBoost), manager.spawnPos + manager.gapSize/6f, 0), new Vector3(1, 1, 1), true, manager.background.transform);
		gameObject.SetActive(true);
	}
}
