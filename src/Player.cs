/*
 * Drives the player character. Each LateUpdate maps smoothed device tilt to a horizontal position
 * within the manager's screen limits, or moves the player upward by the sticks' speed while it is
 * caught by them. Collisions and triggers are routed by tag to blocks, boosts, the base jump or
 * the sticks handler on the GameplayManager taken from Core in Awake. Pick sizes are built once in
 * Awake, while animation frame sizes are rebuilt on every setAnimationAndSprite call, which must
 * run before ResetSprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
    public GameplayManager gameplayManager;
    private Vector3 wantedPos;
    private Vector3 smoothedTilt;
    private Vector3 tiltOffset;
    public UISprite boost;
    public UISpriteAnimation boostAnim;
    public GameObject wasabiAnimation;
    float GetAxisH;
    /// <summary>
    /// Frame sizes for each character name, one entry per animation frame; null until
    /// setAnimationAndSprite runs.
    /// </summary>
    Dictionary<string, Vector2[]> dicPlayerSize;
    /// <summary>
    /// Sprite size of each character's caught pose, keyed by character name.
    /// </summary>
    Dictionary<string, Vector2> dicPlayerPick;

    void Awake()
    {
        gameplayManager = Core.Instance.manager as GameplayManager;
        dicPlayerPick = new Dictionary<string,Vector2>();
        InitDicSizePick();
        smoothedTilt = new Vector3();
        tiltOffset = new Vector3(0, 0, 0);
        

    }

    void LateUpdate()
    {

         // Starting from the current position keeps z unchanged when the position is written back.
         wantedPos = this.gameObject.transform.position;

         if (!gameplayManager.pause)
         {
             if (!gameplayManager.caughtBySticks)
             {

                 // Low-pass filtering of the accelerometer relative to tiltOffset smooths
                 // out jitter; the blend grows with the frame time.
                 smoothedTilt = Vector3.Lerp(smoothedTilt, Input.acceleration - tiltOffset, Time.deltaTime);
                 // Tilt is scaled and limited to -1..1: a smoothed x of 0.3 gives 0.75, and 0.5
                 // gives 1.
                 GetAxisH = Mathf.Clamp(smoothedTilt.x * 2.5f, -1f, 1f);

                 // This bound applies only to the filter state carried into the next frame, not to
                 // the GetAxisH already computed.
                 if (smoothedTilt.x < -0.22f)
                     smoothedTilt.x = -0.22f;
                 else if (smoothedTilt.x > 0.23f)
                     smoothedTilt.x = 0.23f;

                 // The scaled tilt is used directly as the world x coordinate, then held within
                 // the screen limits.
                 wantedPos.x = GetAxisH;
                 wantedPos.y = this.gameObject.transform.position.y;
               
                 if (wantedPos.x < gameplayManager.leftScreenLimit)
                     wantedPos.x = gameplayManager.leftScreenLimit;

                 else if (wantedPos.x > gameplayManager.rightScreenLimit)
                     wantedPos.x = gameplayManager.rightScreenLimit;

                 this.gameObject.transform.position = wantedPos;
             }
             else
             {
                 // Moves up by sticksSpeed local units each frame and keeps x.
                 this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y + gameplayManager.sticksSpeed);
             }
         }
    }

    public void setAnimationAndSprite(string name)
    {
        // Only sushi_ninja moves the boost animation; other characters leave it where it is.
        if (name == "sushi_ninja")
            boostAnim.transform.localPosition = new Vector3(20, 120, 0);
        // A fresh dictionary is made on each call, because filling the same one again would make
        // Add throw on the existing keys.
        dicPlayerSize = new Dictionary<string,Vector2[]>();
        InitDicCharacterSize();
        // The sprite name comes from the user's chosen character, while the sizes come from name.
        // A name missing from the table throws KeyNotFoundException.
        GetComponent<UISprite>().spriteName = "anim_" + Core.Instance.utente.CharacterChoose + "1";
        GetComponent<UISprite>().width = (int) dicPlayerSize[name][0].x;
        GetComponent<UISprite>().height = (int) dicPlayerSize[name][0].y;
        GetComponent<UISpriteAnimation>().SizeOfSprite = dicPlayerSize[name];
        GetComponent<UISpriteAnimation>().namePrefix = "anim_" + name; 
    }
    
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (!gameplayManager.caughtBySticks)
        {
            // Set for any collision while the player is not caught, before the tag is checked.
            gameplayManager.isColliding = true;
            if (collision.gameObject.tag == "Block" || collision.gameObject.tag == "Boost")
            {
                collision.gameObject.GetComponent<AbstractObjectScene>().CollisionDetected();
                // The magnet boost enables this collider, so while it is active a block or boost
                // hit also shows the boost sprite.
                if (boost.gameObject.collider2D.enabled)
                {
                    boost.gameObject.SetActive(true);
                }
            }
            else if (collision.gameObject.tag == "Base")
            {
                // Block colliders are switched off before the jump starts.
                gameplayManager.ActivateBlockCollider(false);
                gameplayManager.baseJump();
            }
            else if (collision.gameObject.tag == "Bacchette")
            {
                gameplayManager.hitBySticks(collision.gameObject);
            }
        }
    }

    void InitDicSizePick()
    {
        dicPlayerPick.Add("oni_cappello" , new Vector2(219, 456));
        dicPlayerPick.Add("oni_ninja" , new Vector2(275, 506));
        dicPlayerPick.Add("oni_samurai" , new Vector2(234, 466));
        dicPlayerPick.Add("oni_sumo" , new Vector2(199, 448));
        dicPlayerPick.Add("sushi_cappello" , new Vector2(215, 480));
        dicPlayerPick.Add("sushi_geisha" , new Vector2(213, 504));
        dicPlayerPick.Add("sushi_ninja" , new Vector2(251, 533));
        dicPlayerPick.Add("sushi_normale" , new Vector2(206, 426));
        dicPlayerPick.Add("sushi_vecchio" , new Vector2(197, 522));
    }
    
        void InitDicCharacterSize()
    {
            dicPlayerSize.Add("oni_cappello", new Vector2[] {new Vector2(372,329), new Vector2(372, 329), new Vector2(372, 329), new Vector2(372, 329)});
            dicPlayerSize.Add("oni_ninja", new Vector2[] {new Vector2(372, 329), new Vector2(372, 329), new Vector2(372, 329), new Vector2(372, 329)});
            dicPlayerSize.Add("oni_samurai", new Vector2[] {new Vector2(372, 329), new Vector2(372, 329), new Vector2(372, 329), new Vector2(372, 329)});
            dicPlayerSize.Add("oni_sumo", new Vector2[] {new Vector2(372, 329), new Vector2(372, 329), new Vector2(372, 329), new Vector2(372, 329)});
            dicPlayerSize.Add("sushi_cappello", new Vector2[] {new Vector2(372, 329), new Vector2(372, 329), new Vector2(372, 329), new Vector2(372, 329)});
            dicPlayerSize.Add("sushi_geisha", new Vector2[] {new Vector2(372, 329), new Vector2(372, 329), new Vector2(372, 329), new Vector2(372, 329)});
            dicPlayerSize.Add("sushi_ninja", new Vector2[] {new Vector2(372, 329), new Vector2(372, 329), new Vector2(372, 329), new Vector2(372, 329)});
            // sushi_normale has five frame sizes; the others have four.
            dicPlayerSize.Add("sushi_normale", new Vector2[] {new Vector2(372, 329), new Vector2(372, 329), new Vector2(372, 329), new Vector2(372, 329), new Vector2(372, 329)});
            dicPlayerSize.Add("sushi_vecchio", new Vector2[] {new Vector2(372, 329), new Vector2(372, 329), new Vector2(372, 329), new Vector2(372, 329)});
    }
    
        /// <summary>
        /// name must be a key of the pick table; the sprite switches to the name followed by
        /// _preso.
        /// </summary>
        public void PickPlayer(string name)
        {
            GetComponent<UISprite>().spriteName = name + "_preso";
            GetComponent<UISprite>().width = (int) dicPlayerPick[name].x;
            GetComponent<UISprite>().height = (int) dicPlayerPick[name].y;
        }
        
        public void ResetSprite(string name)
        {
            // Relies on dicPlayerSize from an earlier setAnimationAndSprite call; before that it
            // is null and this throws.
            GetComponent<UISprite>().width = (int) dicPlayerSize[name][0].x;
            GetComponent<UISprite>().height = (int) dicPlayerSize[name][0].y;
        }

        void OnTriggerEnter2D(Collider2D coll)
        {
            // Boost triggers count only while the player's box collider is in trigger mode.
            if (this.gameObject.GetComponent<BoxCollider2D>().isTrigger)
            {
                if (coll.gameObject.tag == "Boost")
                {
                    coll.gameObject.GetComponent<AbstractObjectScene>().CollisionDetected();
                }
            }
        }

        public void setAnimation(string boostName, Color32 colore)
        {
            boost.enabled = true;
            // Plays the named animation on the boost sprite through the manager, then tints it.
            gameplayManager.prefabAnimation(boostAnim, boostName, true, true, 10);
            boost.color = colore;
        }

        public void CancelAnimationBoost()
        {
            boost.gameObject.SetActive(false);
        }
}
