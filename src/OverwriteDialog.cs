/*
 * Shows the locally saved progress beside progress received as a JSON string, so the user can
 * choose which to keep. setActive stores that string, fills the left labels from the current user
 * and fills the right labels from the parsed data. Either save button passes the stored string to
 * FileLog.SceltaFileLog with a flag saying whether the local file wins. It then hides the dialog
 * and reports the choice to the callback registered through setDelegate.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class OverwriteDialog : AbstractDialog
{
    
    public UILabel LCharacters;
    public UILabel LShield;
    public UILabel LWasabi;
    public UILabel LMagnet;
    public UILabel LJump;
    public UILabel LCoinX2;
    public UILabel LCoin;
    public UILabel LCannon;

    public UILabel RCharacters;
    public UILabel RShield;
    public UILabel RWasabi;
    public UILabel RMagnet;
    public UILabel RJump;
    public UILabel RCoinX2;
    public UILabel RCoin;
    public UILabel RCannon;

    public UILabel Title;
    

    private CloseDialog mCloseDialog;
    /// <summary>
    /// Kept from setActive so the save buttons can pass the same data on.
    /// </summary>
    public string sdata = string.Empty;
    /// <summary>
    /// Both populate steps run whether popUp is true or false, so data is parsed on every call.
    /// </summary>
    public override void setActive(bool popUp, string text = "", string data="")
    {

        sdata = data;
        Bcollider.enabled = popUp;
        PopulateLocal();
        PopulateServer(data);
        Title.text = text;
        this.gameObject.SetActive(popUp);
        
    }

    /// <summary>
    /// The callback may be null; the save buttons then skip it.
    /// </summary>
    public override void setDelegate(CloseDialog callback = null)
    {
        mCloseDialog = callback;
    }

    public void PopulateLocal(){

        LCharacters.text = Core.Instance.utente.listaCharacter.Count.ToString();
        LCoin.text = Core.Instance.utente.money.ToString();
        
        int level = Core.Instance.utente.listaBoost.getLevelByTipoBoost(TipoBoost.Scudo);
        // getLevelByTipoBoost gives -1 for a boost that is not owned, and it is shown as level 0.
        LShield.text = "Lvl. "+ (level < 0 ? "0" : level.ToString() );
        level = Core.Instance.utente.listaBoost.getLevelByTipoBoost(TipoBoost.Wasabi);
        LWasabi.text = "Lvl. " + (level < 0 ? "0" : level.ToString());
        level = Core.Instance.utente.listaBoost.getLevelByTipoBoost(TipoBoost.Magnete);
        LMagnet.text = "Lvl. " + (level < 0 ? "0" : level.ToString());
        level = Core.Instance.utente.listaBoost.getLevelByTipoBoost(TipoBoost.SaltoX2);
        LJump.text = "Lvl. " + (level < 0 ? "0" : level.ToString());
        level = Core.Instance.utente.listaBoost.getLevelByTipoBoost(TipoBoost.Monete2);
        LCoinX2.text = "Lvl. " + (level < 0 ? "0" : level.ToString());
        level = Core.Instance.utente.listaBoost.getLevelByTipoBoost(TipoBoost.Cannon);
        LCannon.text = "Lvl. " + (level < 0 ? "0" : level.ToString());
    }

    public void SaveCurrentFile()
    {
        // true tells FileLog to keep the local file; SaveFileLogServer passes false.
        FileLog.Instance.SceltaFileLog(sdata, true);
        this.gameObject.SetActive(false);
        Bcollider.enabled = false;
        if (mCloseDialog != null)
        {
            mCloseDialog(TypeExitPopUp.FileLogPopUp, true);
        }

    }
    public void SaveFileLogServer()
    {
        FileLog.Instance.SceltaFileLog(sdata, false);
        this.gameObject.SetActive(false);
        Bcollider.enabled = false;
        if (mCloseDialog != null)
        {
            mCloseDialog(TypeExitPopUp.FileLogPopUp, false);
        }
    }

    public void PopulateServer(string data)
    {
        // decoded must be a dictionary. Absent Characters or Boosts keys count as empty lists, and
        // an absent Money key leaves the coin label blank.
        Dictionary<string, object> decoded = GSJson.Deserialize(data) as Dictionary<string, object>;

        List<object> listCharacter = new List<object>();
        object _characters;
        if (decoded.TryGetValue("Characters", out _characters))
            listCharacter = (List<object>)_characters;

        RCharacters.text = listCharacter.Count.ToString();

        string s = string.Empty;
        object _money;
        if (decoded.TryGetValue("Money", out _money))
            s = Convert.ToInt32(_money).ToString();
        RCoin.text = s;

        object _boost;
        List<object> listBoost = new List<object>();
        if (decoded.TryGetValue("Boosts", out _boost))
            listBoost = (List<object>)_boost;
        // Defaults apply to any boost missing from the data: level 0 for all but cannon, which
        // starts at 1, whereas the local side shows 0 for a cannon the user does not own.
        RShield.text = "Lvl. 0";
        RWasabi.text = "Lvl. 0";
        RMagnet.text = "Lvl. 0";
        RJump.text = "Lvl. 0";
        RCoinX2.text = "Lvl. 0";
        RCannon.text = "Lvl. 1";
        for (int i = 0; i < listBoost.Count; i++)
        {
            Dictionary<string, object> dt = (Dictionary<string, object>)listBoost[i];
            ItemBoost ib = new ItemBoost();
            ib.Deserialize(dt);
            // Boosts are matched by their name string, not by type or ID. Unrecognized names are
            // ignored, and a repeated name keeps the last value.
            if (ib.name == "wasabi")
                RWasabi.text = "Lvl. " + ib.LevelUnlocked.ToString();
            else if (ib.name == "magnet")
                RMagnet.text = "Lvl. " + ib.LevelUnlocked.ToString();
            else if (ib.name == "shield")
                RShield.text = "Lvl. " + ib.LevelUnlocked.ToString();
            else if (ib.name == "coin2")
                RCoinX2.text = "Lvl. " + ib.LevelUnlocked.ToString();
            else if (ib.name == "jump2")
                RJump.text = "Lvl. " + ib.LevelUnlocked.ToString();
            else if (ib.name == "cannon")
                RCannon.text = "Lvl. " + ib.LevelUnlocked.ToString();
        }
    }

}
