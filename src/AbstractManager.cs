/*
 * Base for scene managers. It builds the two sidebar button lists, slides them open and shut with
 * iTween, steps a segmented loading bar and runs the Facebook login chain. That chain is a series
 * of callbacks kept in order by richiesta. The profile reply moves FirstTime to UserData and asks
 * the server for the user. That reply leads to UserRegister, to UserUpdate or straight to Friends,
 * and the friends upload sets Fine and hands off to FileLog. Each callback advances only from the
 * step it expects, so a late or repeated reply does nothing. A NoAnswer reply at any server step
 * hides the loading page and opens the no-connection dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using UnityEngine;

public abstract class AbstractManager : MonoBehaviour {
	#region ProgressBar Loading
	/// <summary>
	/// Segments are shown one at a time by goProgressBar. loadingBarIndex is never reset here, so
	/// once every segment is active, further calls change nothing.
	/// </summary>
	public GameObject[] loadingBar;
	private int loadingBarIndex = 0;
    public BoxCollider lanternaFb;
    private bool filelogFB;
    #endregion

    /// <summary>
    /// Current step of the login chain; the code here sets it back to FirstTime only in
    /// FBInitiated.
    /// </summary>
    public RequestSequence richiesta;
	public GameObject GSLoadingPage;
	public BoxCollider cCollider;

    public GameObject impostazioni;
    public GameObject impostazionibtn;
    public GameObject menu;
    public GameObject noads;
    public GameObject google;
    public GameObject audiobtn;
    public GameObject fbbtn;
    public GameObject homebtn;
    public GameObject missionibtn;
    public GameObject classificabtn;
    public GameObject marketbtn;
    
    public GameObject menuContenitore;   
    /// <summary>
    /// Whether the right and left sidebars are open; each call to a toggle method flips its flag.
    /// </summary>
    private bool premuto = false;
    private bool premutosx = false;
    public List<GameObject> pulsanti;
    public List<GameObject> pulsantisx;
    /// <summary>
    /// x of the first right-side button when the sidebar opens. Each following button goes 235
    /// further left, so four buttons land at 510, 275, 40 and -195. The value is reset to 510 after
    /// every toggle.
    /// </summary>
    private int posizione = 510;
    /// <summary>
    /// Left-side counterpart, moving right by 235 per button: four buttons land at -540, -305, -70
    /// and 165.
    /// </summary>
    private int posizionesx = -540;
  
	#region Utils
	public UILabel loadingLabel; 	
    public AbstractDialog Dialog;
    public MarketDialog marketDialog;
    public OverwriteDialog overwriteDialog;
	#endregion

    /// <summary>
    /// Scene-specific setup that each subclass must supply.
    /// </summary>
    public abstract void Init();
	
	//Lancia la progress bar
	public void goProgressBar()
	{
        if (loadingBarIndex < loadingBar.Length && !((object)loadingBar).Equals(null))
        {
            loadingBar[loadingBarIndex++].SetActive(true);
            generaFrasiCaricamento(); 
        }
	}

    #region Unity Event

    public virtual void OnAwake() { }

    public virtual void Pausa() { }
  
	void Awake()
	{
        // The subclass hook runs before the button lists are built, so OnAwake must not use
        // pulsanti or pulsantisx.
        OnAwake();

        pulsanti = new List<GameObject>();
        pulsantisx = new List<GameObject>();
        // List order sets the slide order and so each button's final x.
        pulsanti.Add(fbbtn);
     
        pulsanti.Add(noads);
        pulsanti.Add(audiobtn);
        pulsanti.Add(google);

        pulsantisx.Add(homebtn);
        pulsantisx.Add(missionibtn);
        pulsantisx.Add(marketbtn);
        pulsantisx.Add(classificabtn);

	}
	
    string s = string.Empty;

    /// <summary>
    /// Appends a line to the text drawn by OnGUI. A newline is added before each entry, so the text
    /// always starts with an empty line.
    /// </summary>
    public void scrivi(string s)
    {
        this.s =  this.s + "\n" + s;
    }

    /// <summary>
    /// Draws the collected scrivi text on every GUI pass.
    /// </summary>
    void OnGUI()
    {
        GUILayout.Label(s);
    }

    #endregion
    
    public virtual void compraBoostInGameplay()
    {

    }

    public void buyNoAds()
    {
        marketDialog.setMessage(string.Empty, Localization.Get("Purchase_confirmation"), "noads_market", new Vector2(362, 360));
    }
    public void showAchievements()
    {
        Core.Instance.showAchievements();
    }

    public void connectToGameSocial()
    {
        // Skips social init when Google Play is already connected.
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            return;
        }
        Core.Instance.initSocial();

    }

    public void generaFrasiCaricamento() 
    {
        // Integer Random.Range excludes its upper bound, so rnd is 0 to 7 and one of eight phrase
        // keys fills the label.
        int rnd = UnityEngine.Random.Range(0, 8);

        switch (rnd)
        {
            case 0:
                loadingLabel.text = Localization.Get("Generatore0");
                break;
            case 1:
                loadingLabel.text = Localization.Get("Generatore1");
                break;
            case 2:
                loadingLabel.text = Localization.Get("Generatore2");
                break;
            case 3:
                loadingLabel.text = Localization.Get("Generatore3");
                break;
            case 4:
                loadingLabel.text = Localization.Get("Generatore4");
                break;
            case 5:
                loadingLabel.text = Localization.Get("Generatore5");
                break;
            case 6:
                loadingLabel.text = Localization.Get("Generatore6");
                break;
            case 7:
                loadingLabel.text = Localization.Get("Generatore7");
                break;
            case 8:
                loadingLabel.text = Localization.Get("Generatore8");
                break;
        }
    }

    public void MovimentoDestro()
    {
        // Before toggling, Google is greyed out and its collider disabled on social mobile, and
        // the no-ads button is greyed out for full users.
        if (Core.Instance.isSocialMobile)
        {
            google.GetComponent<UISprite>().spriteName = "btn_google";
            google.GetComponent<UISprite>().color = new Color32(125, 125, 125, 255);
            google.GetComponent<BoxCollider>().enabled=false;
        }
        else
        {
            google.GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);
        }

        if (Core.Instance.utente.isFull)
        {
            noads.GetComponent<UISprite>().color = new Color32(125, 125, 125, 255);
        }

        // Logged-in users get the btn_no_facebook sprite and all others get btn_facebook.
        this.fbbtn.GetComponent<UISprite>().spriteName = SPFacebook.instance.IsLoggedIn ? "btn_no_facebook" : "btn_facebook"; 
        impostazioni.SetActive(true);

        if (!premuto)
        {
            menu.SetActive(false);
            menuContenitore.SetActive(false);
            
            for (int i = 0; pulsanti.Count > i; i++)
            {

                // Each button slides over 0.8 s to the running x and becomes clickable.
                iTween.MoveTo(pulsanti[i], iTween.Hash("x", posizione, "time", 0.8f, "isLocal", true, "easetype", "easeOutQuad"));
                posizione -= 235;
                pulsanti[i].GetComponent<BoxCollider>().enabled = true;
            }
            premuto = true;

            // Stays after the loop, which enabled every collider, so no-ads is switched off again
            // for full users, and Google once the social mobile flag is set.
            noads.GetComponent<BoxCollider>().enabled = !Core.Instance.utente.isFull;
            google.GetComponent<BoxCollider>().enabled = !Core.Instance.isSocialMobile;
        }
        else
        {
            // impostazionibtn's collider stays off until ritardo turns it back on 0.8 s later,
            // when the buttons have reached -450 and menu reappears.
            impostazionibtn.GetComponent<BoxCollider>().enabled = false;
            for (int i = 0; pulsanti.Count > i; i++)
            {
                iTween.MoveTo(pulsanti[i], iTween.Hash("x", -450, "time", 0.8f, "isLocal", true, "easetype", "easeOutQuad"));
                pulsanti[i].GetComponent<BoxCollider>().enabled = false;
            }

            premuto = false;
            StartCoroutine(ritardo(menu,impostazionibtn));
        }
        // Reset so that the next opening lays the buttons out from 510 again.
        posizione = 510;
    }

    public void MovimentoSinistro()
    {
        // The container is shown in both directions. Opening also hides the settings button and
        // the settings panel.
        menuContenitore.SetActive(true);
        if (!premutosx)
        {
            impostazionibtn.SetActive(false);
            impostazioni.SetActive(false); 
            
            for (int i = 0; pulsantisx.Count > i; i++)
            {
                iTween.MoveTo(pulsantisx[i], iTween.Hash("x", posizionesx, "time", 0.8f, "isLocal", true, "easetype", "easeOutQuad"));
                posizionesx +=  235;
                pulsantisx[i].GetComponent<BoxCollider>().enabled = true;
            }
            premutosx = true;
        }
        else
        {
            menu.GetComponent<BoxCollider>().enabled = false; 
            for (int i = 0; pulsantisx.Count > i; i++)
            {
                // Closing slides every left button to x 400 and disables it. ritardo later shows
                // impostazionibtn again and re-enables menu's collider.
                iTween.MoveTo(pulsantisx[i], iTween.Hash("x", 400, "time", 0.8f, "isLocal", true, "easetype", "easeOutQuad"));

                pulsantisx[i].GetComponent<BoxCollider>().enabled = false;
            }

            premutosx = false;
            StartCoroutine(ritardo(impostazionibtn, menu));
        }
        posizionesx = -540;
    }
    //Metodo che fa un ritardo da quando si chiude il menu' a quando si apre l'altro pulsante
    IEnumerator ritardo(GameObject obj, GameObject aspetta) 
    {
        // The 0.8 s wait matches the slide time used by both sidebars, so the other control comes
        // back only after the buttons have arrived.
        yield return new WaitForSeconds(0.8f);
        obj.SetActive(true);
        aspetta.GetComponent<BoxCollider>().enabled = true;
    }

    //Metodi dei pulsanti posti nella Sidebar Destra

    public void LoginFB()
    {

        // Logout clears the load flag, resets the button sprite and stores FB as false in
        // PlayerPrefs, then saves the preferences.
        if (SPFacebook.instance.IsLoggedIn)
        {
            SPFacebook.instance.Logout();
            Core.Instance.isFacebookLoad = false;
            this.fbbtn.GetComponent<UISprite>().spriteName = "btn_facebook";
            PlayerPrefs.SetString("FB", "false");
            Core.Instance.updatePreferencesFile();

        }
        else
        {
            // Init is asynchronous; FBInitiated continues once it completes and removes itself,
            // so repeated taps do not stack it.
            SPFacebook.instance.OnInitCompleteAction += FBInitiated;
            SPFacebook.instance.Init();
        }
    }

    /// <summary>
    /// Starts the login chain. It shows the loading page, resets richiesta to FirstTime and steps
    /// the bar. It then either logs in or, when a session is already active, fetches the /me
    /// profile straight away.
    /// </summary>
    public void FBInitiated()
    {
        SPFacebook.instance.OnInitCompleteAction -= FBInitiated;
        // Reached only from a login tap: a session that init restored is loaded, not logged out.
        if (!((UnityEngine.Object)GSLoadingPage).Equals(null))
        {
            GSLoadingPage.SetActive(true);
        }

        richiesta = RequestSequence.FirstTime;
        goProgressBar();

        if (!SPFacebook.instance.IsLoggedIn)
        {

            SPFacebook.instance.OnAuthCompleteAction += authCompleted;
            // authCompleted is both subscribed and passed as the login callback. LogCallback sends
            // the user request only while richiesta is FirstTime, so a second profile reply sends
            // nothing more.
            FB.Login("email,publish_actions,user_birthday,user_friends", authCompleted);

        }
        else
        {
            Core.Instance.isFacebookLoad = true;
            SPFacebook.instance.API("/me?fields=id,name,email,first_name,last_name,friends.fields(installed,id,name,picture),currency,picture,locale", Facebook.HttpMethod.GET, LogCallback);

        }
    }

    /// <summary>
    /// Same flow as FBInitiated, started through SPFacebook.Login. It leaves richiesta and the
    /// loading page as they are, so LogCallback sends the user request only if richiesta is already
    /// FirstTime.
    /// </summary>
    public void initCompleted()
    {
        goProgressBar();

        SPFacebook.instance.OnInitCompleteAction -= initCompleted;

        if (!SPFacebook.instance.IsLoggedIn)
        {
            SPFacebook.instance.OnAuthCompleteAction += authCompleted;
            SPFacebook.instance.Login("email,publish_actions,user_birthday,user_friends");

        }
        else
        {
            Core.Instance.isFacebookLoad = true;
            SPFacebook.instance.API("/me?fields=id,name,email,first_name,last_name,friends.fields(installed,id,name,picture),currency,picture,locale", Facebook.HttpMethod.GET, LogCallback);

        }
    }

    public void authCompleted(FBResult result)
    {
        // Unsubscribes itself, so it acts as a one-shot handler for OnAuthCompleteAction.
        SPFacebook.instance.OnAuthCompleteAction -= authCompleted;

        if (SPFacebook.instance.IsLoggedIn)
        {
            Core.Instance.isFacebookLoad = true;
            SPFacebook.instance.API("/me?fields=id,name,email,first_name,last_name,friends.fields(installed,id,name,picture),currency,picture,locale", Facebook.HttpMethod.GET, LogCallback);
        }

        else
        {
            GSLoadingPage.SetActive(false);
            cCollider.enabled = false;
            // After a failed login, Challenge scenes refresh their view; the cast assumes the
            // manager in those scenes is a ChallengeManager.
            if (Application.loadedLevelName.StartsWith("Challenge"))
            {
                (this as ChallengeManager).refresh();
            }
        }
    }

    private void LogCallback(FBResult result)
    {
        
        // A null or empty Graph reply counts as failure: the Facebook flag is cleared and saved
        // as "false".
        if (!String.IsNullOrEmpty(result.Text))
        {
            string response = result.Text;
        
            // Parsing comes before the request below, so that request uses the user as updated
            // from this reply.
            DispatchLogCallBack(response);

        
        
            if (richiesta == RequestSequence.FirstTime)
            {

                richiesta = RequestSequence.UserData;
                // GET on User with FBID as the query string; the reply goes to SendDataCallBack.
                HTTPRequest.Instance.Send("User", MetodoHTTP.GET,null, "?FBID=" + Core.Instance.utente.ID,SendDataCallBack,ErrorCallBack);

            }
        }
        else
        {
            Core.Instance.isFacebookLoad = false;
            PlayerPrefs.SetString("FB", "false");
            Core.Instance.updatePreferencesFile();
            GSLoadingPage.SetActive(false);
            fbbtn.GetComponent<UISprite>().spriteName = "btn_no_facebook";
        }
    }

    private void SendDataCallBack(BSResponse response)
    {
        // Each branch below moves on only from UserData, so a repeated reply starts no second
        // request.
        if (response.Status != BSResponse.NoAnswer)
        {
            bool isAvatarUpdated, isRegistered;
            Core.Instance.utente.Deserialize(GSJson.Deserialize(response.Text), out isAvatarUpdated, out isRegistered);

            // The next step depends on the server reply: unknown user registers, a user with
            // isAvatarUpdated set goes to friends, anyone else updates the avatar first.
            if (!isRegistered)
            {
                if (richiesta == RequestSequence.UserData)
                {
                    richiesta = RequestSequence.UserRegister;
                    HTTPRequest.Instance.Send("UserRegister", MetodoHTTP.POST, Core.Instance.utente.Serialize(), null, RegisterCallback, ErrorCallBack);
                }
            }
            else
            {
                if (!isAvatarUpdated)
                {
                    if (richiesta == RequestSequence.UserData)
                    {
                        richiesta = RequestSequence.UserUpdate;

                        HTTPRequest.Instance.Send("UpdateUserData", MetodoHTTP.POST, Core.Instance.utente.SerializeForAvatar(), null, AvatarCallBack, ErrorCallBack);
                    }
                }
                else
                {
                    if (richiesta == RequestSequence.UserData)
                    {
                        richiesta = RequestSequence.Friends;
                        SendFriendToServer();
                    }
                }
            }
        }
        else
        {
            GSLoadingPage.SetActive(false);
            fbbtn.GetComponent<UISprite>().spriteName = "btn_no_facebook";
            Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, Localization.Get("NoConnection"), string.Empty);
        }
    }

    private void AvatarCallBack(BSResponse response)
    {
        // Only a reply that arrives at UserUpdate moves the chain on to the friends upload.
        if (response.Status != BSResponse.NoAnswer)
        {
            if (richiesta == RequestSequence.UserUpdate)
            {
                richiesta = RequestSequence.Friends;
                SendFriendToServer();
            }
        }
        else
        {
            GSLoadingPage.SetActive(false);
            Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, Localization.Get("NoConnection"), string.Empty);
        }
    }

    private void RegisterCallback(BSResponse response)
    {
        if (response.Status != BSResponse.NoAnswer)
        {
            // A reply that carries an Error key is a refusal; one without that key holds the
            // registered user.
            Dictionary<string, object> error = GSJson.Deserialize(response.Text) as Dictionary<string, object>;
            object ErrorJson;
            if (error.TryGetValue("Error", out ErrorJson))
            {
                string SError = ErrorJson as string;

                switch (SError)
                {
                    // The server refused the email: it is rebuilt from name and surname with
                    // spaces as underscores and registration is retried once, with richiesta
                    // still UserRegister; if that address is taken too, it ends like any other
                    // error, in the error dialog.
                    case "Email_already_exist":

                        { //EmailAlreadyExist
                            string email = Core.Instance.utente.name.ToLower().Replace(' ', '_') + Core.Instance.utente.surname.ToLower().Replace(' ', '_') + "@players.example";
                            if (email != Core.Instance.utente.email)
                            {
                                Core.Instance.utente.email = email;
                                HTTPRequest.Instance.Send("UserRegister", MetodoHTTP.POST, Core.Instance.utente.Serialize(), null, RegisterCallback, ErrorCallBack);
                                break;
                            }
                            goto default;
                        }
                    default:
                        GSLoadingPage.SetActive(false);
                        Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, Localization.Get(SError), string.Empty);
                        break;
                }
            }

            else
            {
                // On success the user is refreshed from the reply and the friends upload follows.
                if (richiesta == RequestSequence.UserRegister)
                {
                    richiesta = RequestSequence.Friends;
                    Core.Instance.utente.Deserialize(GSJson.Deserialize(response.Text));
                    SendFriendToServer();
                }
            }
        }
        else
        {
            GSLoadingPage.SetActive(false);
            Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, Localization.Get("NoConnection"), string.Empty);
        }
    }

    /// <summary>
    /// Steps the bar on every call but sends only at Friends, switching to Fine first. The body
    /// maps FBID to the user ID and Friends to an array of friend IDs in amici order. With two
    /// friends the array holds two IDs, and with none it is empty.
    /// </summary>
    private void SendFriendToServer()
    {
        goProgressBar();

        if (richiesta == RequestSequence.Friends)
        {
            richiesta = RequestSequence.Fine;

            ListMap listFriend = new ListMap();
            listFriend.Add("FBID", Core.Instance.utente.ID);
            string[] ListIDFriend = new string[Core.Instance.amici.Count];

            for (int i = 0; i < ListIDFriend.Length; i++)
            { 
                   ListIDFriend[i] = Core.Instance.amici[i].ID;
            }
            listFriend.Add("Friends", ListIDFriend);

            byte[] b = GSJson.Serialize(listFriend);

            HTTPRequest.Instance.Send("Friends", MetodoHTTP.POST,b, null, CheckFriendCallBack, ErrorCallBack);
        }
    }

    private void CheckFriendCallBack(BSResponse response)
    {
        if (response.Status != BSResponse.NoAnswer)
        {
            // At Fine the bar steps, avatar loading is flagged and the saved log is uploaded.
            // FileLog then reports through FBFileLogCallBack and FileisSendedCheckFriendCallback.
            if (richiesta == RequestSequence.Fine)
            {
                goProgressBar();
                

                Core.Instance.isAvatarLoading = true;
                
                FileLog.Instance.SendData(FileLog.Instance.Save(), FBFileLogCallBack, FileisSendedCheckFriendCallback);

            }
        }
        else
        {
            GSLoadingPage.SetActive(false);
            Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, Localization.Get("NoConnection"), string.Empty);
        }
    }

    private void FileisSendedCheckFriendCallback(bool isSended)
    {
        // true only records filelogFB. false finishes the login here: FB is stored as true, the
        // collider and loading page are turned off and lanternaFb is enabled.
        if (isSended)
        {
            filelogFB = true;
        }

        else
        {
            Core.Instance.isFacebookLoad = true;
           
            PlayerPrefs.SetString("FB", "true");

            cCollider.enabled = false;
            GSLoadingPage.SetActive(false);
            lanternaFb.enabled = true;
            filelogFB = false;
        }
    }

  
    private void DispatchLogCallBack(string response)
    {
        // Expects a JSON object; friends, when present, must hold a data list.
        Dictionary<string, object> data = GSJson.Deserialize(response) as Dictionary<string, object>;
        object dataAmici;
        List<object> listaData = new List<object>();
        // A reply without friends still fills the user; friends that parse as null are skipped.
        // The friends of an earlier login are cleared first, so a second login adds no duplicates.
        Core.Instance.amici.Clear();
        if (data.TryGetValue("friends", out dataAmici))
        {
            listaData = (List<object>)((Dictionary<string, object>)dataAmici)["data"];
        }
        
        for (int i=0;i<listaData.Count;i++)
        {
            Friend f = new Friend();
            f.DeserializeFromFB(listaData[i]);
            if(!f.isNull)
            {
                Core.Instance.amici.Add(f);
             }
            else f = null;

       }
        Core.Instance.utente.DeserializeFromFB(data);
     }

    void OnHideUnity(bool isGameShown)
    {
        // Pauses game time while the game is hidden and restores scale 1 when it is shown again.
        Time.timeScale = isGameShown ? 1 : 0;

    }

    void ErrorCallBack(bool isError)
    {
        if (isError) { }
    }

    private void FBFileLogCallBack(string data)
    {
        // Clears the FileLog callback, then completes the login: the flag is set, FB is stored as
        // true and saved, and the collider and loading page are turned off.
        FileLog.Instance.setNullCallBack();
        Core.Instance.isFacebookLoad = true;
        
        PlayerPrefs.SetString("FB", "true");

        Core.Instance.updatePreferencesFile();

        cCollider.enabled = false;
        GSLoadingPage.SetActive(false);

        // "TimeOut" means the upload failed; other non-empty data means a server save exists as
        // well, so the user is asked which one to keep.
        if (data == "TimeOut")
            Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, Localization.Get("NoConnection"), string.Empty);
        else if (!string.IsNullOrEmpty(data))
        { 
            overwriteDialog.setActive(true,Localization.Get("TwoSavedGames"),data);
        }

        // Challenge scenes refresh after the dialogs, with the same ChallengeManager cast as in
        // authCompleted.
        if (Application.loadedLevelName.StartsWith("Challenge"))
        {
            (this as ChallengeManager).refresh();
        }
    }
}
