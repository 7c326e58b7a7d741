/*
 * Magnet boost pickup: unless the player is caught by sticks, it hides the pickup and plays a
 * sound. It then enables the circle collider on the player's boost sprite, tints the boost
 * animation and starts the manager's boost timer coroutine.
 */
using UnityEngine;

public class Magnete
{
    private GameplayManager manager;
    public string spriteName = "calamita_animation";


    public Magnete()
    {

    }

    public Magnete(GameplayManager _manager)
    {
        manager = _manager;
    }

    public void setCollideDetection(GameObject obj, AudioClip clip = null)
    {
        if (!manager.caughtBySticks)
        {
            obj.SetActive(false);
            AudioManager.Instance.PlayAudio(9, false, ClipType.Button, 0f);
            manager.player.GetComponent<Player>().boost.gameObject.GetComponent<CircleCollider2D>().enabled = true;
            manager.player.GetComponent<Player>().setAnimation("scudo_attivo", new Color32(150, 191, 49, 255));
            // The timer is level*5-1, so level 3 gives 14.
            manager.timerBoostForPausa = Core.Instance.utente.listaBoost.getLevelByTipoBoost(TipoBoost.Magnete) * 5 - 1;
            manager.StartCoroutine(manager.tempoBoost(obj.GetComponent<BoostManager>(), TipoBoost.Magnete));
        }
    }
}
