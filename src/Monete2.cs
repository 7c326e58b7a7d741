/*
 * Double-coins boost pickup: unless the player is caught by sticks, it hides the pickup and plays
 * a sound. It then raises monete2Attivo on the manager, tints the boost animation and starts the
 * boost timer coroutine.
 */
using UnityEngine;

public class Monete2 
{

    private GameplayManager manager;
    public string spriteName = "monetex2_animation";

    public Monete2()
    {

    }

    public Monete2(GameplayManager _manager)
    {
        manager = _manager;
    }

    public void setCollideDetection(GameObject obj, AudioClip clip = null)
    {
        if (!manager.caughtBySticks)
        {
            
            obj.SetActive(false);
            AudioManager.Instance.PlayAudio(9, false, ClipType.Button, 0f);
            manager.monete2Attivo = true;
            manager.player.GetComponent<Player>().setAnimation("scudo_attivo", new Color32(250, 190, 43, 255));
            // Level 2 gives a timer of 9, and an unowned boost (-1) gives -6.
            manager.timerBoostForPausa = Core.Instance.utente.listaBoost.getLevelByTipoBoost(TipoBoost.Monete2) * 5 - 1;
            manager.StartCoroutine(manager.tempoBoost(obj.GetComponent<BoostManager>(), TipoBoost.Monete2));
        }
    }
    
    	
}
