/*
 * Fills the market page's grid with the boost, character or money items held in Core, and keeps
 * the coin label in step with purchases. OnAwake fills the sprite size table before its first
 * setBoosts call, because populate, buyBoost and restorePurchase all read that table. Confirming
 * and restoring purchases go through marketDialog, while a completed purchase comes back through
 * itemPurchased, which redraws the grid and the coin label. Popup closing and the file log upload
 * chain through CancelDialog, OverWrite and LogJusApiCallBack. EscButton leaves the market for the
 * scene stored in Core.Instance.paginaCorrente.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MarketManager : AbstractManager
{
    public bool alreadyBuying = false;
    public UIGrid grid;
    public UIScrollView scrollview;
    public PurchasePrefab prefab;
    /// <summary>
    /// The item list the grid currently shows. setBoosts, setCharacters and setMoney assign it
    /// before they call populate.
    /// </summary>
    MarketItemList list;
    public MarketItem item;
    public UILabel totalMoney;
    /// <summary>
    /// Pixel size of each market picture, keyed by sprite name. A name that is not a key makes the
    /// dictionary indexer throw KeyNotFoundException.
    /// </summary>
    Dictionary<string,Vector2> spriteSize;
    public AudioClip audioClip;

    public override void Init()
    {
    }

    public void updateMoney()
    {
        totalMoney.text = Core.Instance.utente.money.ToString();
    }
    
    public override void OnAwake()
    {
        ((ExitPopUp)Dialog).setDelegate(CancelDialog);
        overwriteDialog.setDelegate(CancelDialog);
		spriteSize = new Dictionary<string, Vector2>();
		spriteSize.Add("jumpx2_market",new Vector2(460f,242f));
		spriteSize.Add("monetex2_market",new Vector2(313f,293f));
		spriteSize.Add("scudo_market",new Vector2(339f,345f));
		spriteSize.Add("calamita_market",new Vector2(317f,300f));
		spriteSize.Add("wasabi_market",new Vector2(232f,435f));
		spriteSize.Add("sushi_normale_market",new Vector2(323f,286f));
		spriteSize.Add("sushi_cappello_market",new Vector2(363f,358f));
		spriteSize.Add("sushi_ninja_market",new Vector2(412f,429f));
		spriteSize.Add("oni_cappello_market",new Vector2(357f,336f));
		spriteSize.Add("oni_sumo_market",new Vector2(317f,351f));
		spriteSize.Add("sushi_geisha_market",new Vector2(328f,384f));
		spriteSize.Add("sushi_vecchio_market",new Vector2(328f,388f));
		spriteSize.Add("oni_samurai_market",new Vector2(382f,314f));
		spriteSize.Add("oni_ninja_market",new Vector2(444f,373f));
		spriteSize.Add("tazza_monete_market",new Vector2(560f,310f));
		spriteSize.Add("sacco_monete_market",new Vector2(497f,480f));
		spriteSize.Add("scrigno_monete_market",new Vector2(449f,408f));
        spriteSize.Add("noads_market", new Vector2(362f, 360f));
        spriteSize.Add("cannone_market", new Vector2(404f,431f));
        Core.Instance.manager = this;
        updateMoney();
        setBoosts();
    }    

    /// <summary>
    /// Sets the time scale back to 1 whatever the popup type. Overwriting uploads the saved file
    /// log with OverWrite as its reply handler.
    /// </summary>
    void CancelDialog(TypeExitPopUp type, bool isOverWrite)
    {
        Time.timeScale = 1;
        if (type == TypeExitPopUp.FileLogPopUp)
        {
            if (isOverWrite)
                FileLog.Instance.SendData(FileLog.Instance.Save(), OverWrite, null);
        }
        else if (type == TypeExitPopUp.TimeOutJusApi)
        {
            if (SPFacebook.instance.IsLoggedIn)
            {
                Core.Instance.isFacebookLoad = false;
                SPFacebook.instance.Logout();
            }
        }
    }

    /// <summary>
    /// An empty reply sends the save again, now handled by LogJusApiCallBack. "TimeOut" shows the
    /// no-connection popup, and any other text is ignored.
    /// </summary>
    void OverWrite(string data)
    {
        if (string.IsNullOrEmpty(data))
            FileLog.Instance.SendData(FileLog.Instance.Save(), LogJusApiCallBack, null);
        else 
        {
            if(data == "TimeOut")
                Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, Localization.Get("NoConnection"), string.Empty);
        }
    }

    /// <summary>
    /// Clears FileLog's callback first. A non-empty reply other than "TimeOut" is passed to the
    /// overwrite popup, and an empty reply does nothing.
    /// </summary>
    void LogJusApiCallBack(string data)
    {
        FileLog.Instance.setNullCallBack();
        if (!string.IsNullOrEmpty(data))            
        {
            if (data != "TimeOut")
                overwriteDialog.setActive(true, Localization.Get("TwoSavedGames"), data);
            else
                Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, Localization.Get("NoConnection"), string.Empty);
        }
    }

    void Start()
    {
        FileLog.Instance.Save();
    }

    void Update()
    {
        // On Android the hardware back button also arrives as KeyCode.Escape.
        if (Input.GetKeyDown(KeyCode.Escape))        
            EscButton();        
    }

    #region populate page

    /// <summary>
    /// Checks which boosts are already purchased, then builds the grid with level indicators.
    /// setMoney skips the purchase check.
    /// </summary>
    public void setBoosts(){
        list = Core.Instance.market.boosts;
        Core.Instance.checkAlreadyPurchasedItems(true);
        populate(true);
    }

    public void setCharacters(){
        list = Core.Instance.market.characters;
		Core.Instance.checkAlreadyPurchasedItems(false);
		populate(false);
    }

    public void setMoney(){
        list = Core.Instance.market.money;
        populate(false);
    }

    public void itemPurchased(MarketItem item)
    {
        AudioManager.Instance.Stop();
        if (Core.Instance.AudioSet)
        {
            NGUITools.PlaySound(audioClip,0.5f);
            // Invoke finds the method by name, so renaming StartMusic silently stops the
            // background music from coming back after 3.5 seconds.
            Invoke("StartMusic",3.5f);
        }
        this.item = item;
        // refreshGrid and updateMoney run after this call, so they redraw from whatever state it
        // leaves in Core.
        Core.Instance.newItem(item);
        refreshGrid();
        updateMoney();
    }

    public void StartMusic()
    {
        AudioManager.Instance.PlayAudio(2, true, ClipType.Background,0);
    }



    void refreshGrid()
    {
        // Calls Instantiate again on the PurchasePrefab of each grid child, so existing cards
        // redraw without being rebuilt.
        for (int x = 0; x < grid.GetChildList().Count;x++){
            grid.GetComponentsInChildren<PurchasePrefab>()[x].Instantiate();
        }
    }

    /// <summary>
    /// Svuota la griglia e la popola con gli elementi della lista corrente.
    /// </summary>
    void populate(bool isBoosts = false)
    {
        // With an empty list the grid is only cleared, and no reposition is started.
        emptyGrid();
        if (list.Count != 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                GameObject go = Core.Instance.instantiate(prefab.gameObject);
                if (isBoosts)
                {
                    go.GetComponent<PurchasePrefab>().leveling.SetActive(isBoosts);
                }
                go.GetComponent<PurchasePrefab>().setItem(list[i]);
                go.gameObject.GetComponent<PurchasePrefab>().Instantiate();
                UISprite sprite = go.gameObject.GetComponent<PurchasePrefab>().picture;
                // Each picture is sized from the table by its sprite name. For example
                // "wasabi_market" becomes 232 by 435.
                sprite.width = (int) spriteSize[sprite.spriteName].x;
                sprite.height = (int) spriteSize[sprite.spriteName].y;                
                go.transform.parent = grid.transform;
                // Setting transform.parent keeps the world transform and changes the local scale,
                // so the scale is reset to 1 under the grid.
                go.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            StartCoroutine(waiting());
        }
    }

    IEnumerator waiting()
    {
        grid.Reposition();
        scrollview.ResetPosition();
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Cancella la griglia per immagini nuove e corrette da mostrare all'utente.
    /// </summary>
    void emptyGrid()
    {
        // The loop ends only if each destroy removes child 0 from the grid at once.
        while (grid.transform.childCount > 0)
        {
            NGUITools.Destroy(grid.transform.GetChild(0).gameObject);
        }
    }
#endregion

    public void buyBoost(MarketItem item)
    {
        this.item = item;
        // The picture name is picImage plus "_market". For example "scudo" gives "scudo_market" at
        // 339 by 345, so every picImage needs a matching key.
        marketDialog.setMessage(string.Empty, Localization.Get("Purchase_confirmation"),this.item.picImage+"_market",spriteSize[this.item.picImage+"_market"]);
    }

    public void restorePurchase(MarketItem item)
    {
        this.item = item;
        marketDialog.setMessage(string.Empty, Localization.Get("TryRestore"), this.item.picImage + "_market", spriteSize[this.item.picImage + "_market"]);
    }

    public void EscButton()
    {
        // Coming from Start marks Market as the current page before going back. Outside a
        // challenge, GameOver also gets Market as the current page.
        if (Core.Instance.paginaCorrente == PageScene.Start)
        {
            Core.Instance.paginaCorrente = PageScene.Market;
            Application.LoadLevel("Start");
        }
        else if (Core.Instance.paginaCorrente == PageScene.Challenge)
        {
            Application.LoadLevel("Challenge");
        }
        else
        {
            if(!Core.Instance.isChallenge)
                Core.Instance.paginaCorrente = PageScene.Market;
            Application.LoadLevel("GameOver");
        }
    }
}
