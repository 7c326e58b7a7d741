/*
 * Drives one cup platform: it picks sprite frames and animation by cup type, moves normal cups
 * with iTween when muovo is set, and reports collisions to the GameplayManager. setPosition places
 * the cup at a random x inside the screen edges and activates it, which runs OnEnable and starts
 * the tween. OnDisable stops the tween for normal cups. Once a broken cup's animation has stopped,
 * FixedUpdate hides the cup and asks the manager to spawn a block. The sprite size is set back to
 * 370 by 153 after every frame change.
 */
using UnityEngine;

public class AbstractCup : AbstractObjectScene {

	public UISprite sprite;
    public UISpriteAnimation anim;
    /// <summary>
    /// Inset from each screen edge that keeps the cup's centre far enough in for the whole sprite
    /// to stay on screen.
    /// </summary>
    protected int bordoTazzina;
    protected GameplayManager manager;
    public TipoTazzina tipotazzina;
    public bool muovo;
    public bool horiz = true;
	// Use this for initialization
	void Awake () 
    {
        sprite = GetComponent<UISprite>();
        anim = GetComponent<UISpriteAnimation>();
        // Integer division: a width of 370 gives 185 - 1 = 184. It is read once here, so later
        // width changes do not update it.
        bordoTazzina = (sprite.width / 2) - 1;
        manager = Core.Instance.manager as GameplayManager;
        tipotazzina = TipoTazzina.TazzinaNormale;
	}

    void FixedUpdate() 
    {
        // Acts only once the current animation has finished. Normal and power-up cups then return
        // to their first frame, and the write is skipped when that frame is already set.
        if (!anim.isPlaying)
        {
            if (tipotazzina== TipoTazzina.TazzinaNormale)
            {
                if (sprite.spriteName != "tazza-normale1" && !anim.isPlaying)
                {
                    sprite.spriteName = "tazza-normale1";
                    PixelPerfect();
                }
            }

            else if (tipotazzina == TipoTazzina.TazzinaRotta)
            {
                // A broken cup whose crack animation has ended is reset to the looping crack
                // frames, hidden, and replaced through manager.spawnBlock. Hiding it also ends
                // further FixedUpdate calls.
                anim.namePrefix = "tazza-crepa";
                anim.loop = true;
                anim.Reset();
                PixelPerfect();
                gameObject.SetActive(false);
                manager.spawnBlock();
            }
            //sushisuppowerup
            else
            {
                if (sprite.spriteName != "jumpx2_animation1" && !anim.isPlaying) 
                {
                    sprite.spriteName = "jumpx2_animation1";
                    PixelPerfect();
                }
            }
        }
   }

    /// <summary>
    /// Fixed sprite size, reapplied after each spriteName change.
    /// </summary>
    void PixelPerfect() 
    {
        sprite.width = 370;
        sprite.height = 153;
    }

   

    /// <summary>
    /// Only normal cups with muovo set move; horiz chooses the horizontal or the vertical path.
    /// </summary>
    void OnEnable() 
    {
        if (tipotazzina == TipoTazzina.TazzinaNormale) 
        {
            if (muovo)
            {
                if (horiz)
                {
                    horizontalCupMovement();
                }
                else
                {
                    verticalCupMovement();
                }
            }
        }
    }

    void OnDisable() 
    {
        if (tipotazzina == TipoTazzina.TazzinaNormale) 
        {
            iTween.Stop(gameObject);
        }
    }

    /// <summary>
    /// Broken cups loop the crack frames, while normal and power-up cups play their frames once.
    /// </summary>
    public void setAnimation(TipoTazzina tipo) 
    {
        tipotazzina = tipo;
        if (tipotazzina == TipoTazzina.TazzinaRotta)
        {
            anim.namePrefix = "tazza-crepa";
            anim.loop = true;
            anim.Reset();
            sprite.spriteName = "tazza-crepa1";
            PixelPerfect();
        }
        else if(tipotazzina == TipoTazzina.TazzinaNormale){
            sprite.spriteName = "tazza-normale1";
            PixelPerfect();
            anim.namePrefix = "tazza-normale";
            anim.loop = false;
            anim.Reset();
        }
        else {
            sprite.spriteName = "jumpx2_animation1";
            PixelPerfect();
            anim.namePrefix = "jumpx2_animation";
            anim.loop = false;
            anim.Reset();
        }
    }

    void horizontalCupMovement() 
    {
        // Travels at speed 150 to the right edge. movementX then ping-pongs between the left edge
        // and that point until iTween.Stop is called.
        iTween.MoveTo(gameObject, iTween.Hash("x", manager.rightScreen - bordoTazzina, "isLocal", true, "speed", 150, "easeType", "linear", "onComplete", "movementX"));
    }

    void movementX() 
    {
        iTween.MoveTo(gameObject, iTween.Hash("x", manager.leftScreen + bordoTazzina, "isLocal", true, "speed", 150, "easeType", "linear", "looptype", iTween.LoopType.pingPong));
    }

    void verticalCupMovement()
    {
        // Integer Random.Range excludes its upper bound, so rnd is -4 to 3. The first step moves y
        // by anywhere from +32 to -24 in 0.25 s, and then movementY takes over.
        int rnd = Random.Range(-4, 4);
        iTween.MoveTo(gameObject, iTween.Hash("y", gameObject.transform.localPosition.y - (rnd*8), "isLocal", true, "time", 0.25f, "easeType", "linear", "onComplete", "movementY"));
    }

    void movementY()
    {
        // rnd is 15 to 18, so the loop climbs 120 to 144 units above the current y and comes back,
        // taking one second each way.
        int rnd = Random.Range(15, 19);
        iTween.MoveTo(gameObject, iTween.Hash("y", gameObject.transform.localPosition.y + (rnd*8), "isLocal", true, "time", 1, "easeType", "linear", "looptype", iTween.LoopType.pingPong));
    }

    public void setPosition() 
    {
        // x is drawn between the two inset edges, so the whole cup starts on screen.
        manager.SetPositionObject(gameObject,0, new Vector3(Random.Range(manager.leftScreen + bordoTazzina, manager.rightScreen - bordoTazzina), manager.spawnPos, 0), new Vector3(1, 1, 1), true, manager.background.transform);
        PixelPerfect();
        // Activation comes last, so OnEnable sees the final position when it starts the tween.
        gameObject.SetActive(true);
    }

    public override void CollisionDetected()
    {
        // Collisions are ignored while wasabiActive. Otherwise the player's sound plays and the
        // jump depends on the type. A normal cup passes 15 and a broken cup 10 to CupJump, and
        // both turn off the block collider. Any other type makes the player's BoxCollider2D a
        // trigger and calls DoubleJump.
        if(!manager.wasabiActive){
            manager.player.GetComponent<AudioButton>().PlaySound();
            if (tipotazzina == TipoTazzina.TazzinaNormale) 
            {
                manager.CupJump(anim, "tazza-normale", true, false, 15);
                manager.ActivateBlockCollider(false);
            } else if (tipotazzina == TipoTazzina.TazzinaRotta) {
                manager.CupJump(anim, "tazza-rotta", true, false, 10);
                manager.ActivateBlockCollider(false);
            } else {
                manager.player.GetComponent<BoxCollider2D>().isTrigger = true;
                manager.DoubleJump(anim, "jumpx2_animation", true, false, 15);
            } 
        }
    }
}
