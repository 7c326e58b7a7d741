/*
 * Shield boost pickup: unless the player is caught by sticks, it hides the pickup and plays a
 * sound. It then raises scudoAttivo on the manager, tints the boost animation and starts the boost
 * timer coroutine.
 */
using UnityEngine;

public class Scudo
{

    private GameplayManager manager;
    float tempo = 0;
    public string spriteName = "scudo_animation";

    public Scudo()
    {

    }

    public Scudo(GameplayManager _manager)
    {
        manager = _manager;
    }

    public void setCollideDetection(GameObject obj, AudioClip clip = null)
    {
        if (!manager.caughtBySticks)
        {
            obj.SetActive(false);
            AudioManager.Instance.PlayAudio(9, false, ClipType.Button, 0f);
            manager.scudoAttivo = true;
            manager.player.GetComponent<Player>().setAnimation("scudo_attivo", new Color32(41, 235, 226, 255));
            // The timer is level*5-1, so level 1 gives 4.
            manager.timerBoostForPausa = Core.Instance.utente.listaBoost.getLevelByTipoBoost(TipoBoost.Scudo) * 5 - 1;
            manager.StartCoroutine(manager.tempoBoost(obj.GetComponent<BoostManager>(), TipoBoost.Scudo));
        }
    }
}
