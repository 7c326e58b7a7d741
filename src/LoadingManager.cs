using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// All'inizio del gioco il Manager si occupa del controllo sulla versione. 
/// Inoltre fa partire l'inizializzazione di Facebook e Socialmobile, dopodiche prova ad inizializzare
/// i vari preferences, il FileLog.
/// Utilizzandolo come gestore del'intera procedura di avvio.
/// </summary>
public class LoadingManager : AbstractManager
{
    /// <summary>
    /// Both platform versions are compared against the server's "Version" field, and a mismatch
    /// blocks the social login path by showing the new-version popup.
    /// </summary>
    public const string androidVersion = "1.1.3";
    public const string iOSVersion = "1.1.3";

    /// <summary>
    /// Inizializzazione delle sue variabili.
    /// </summary>
    public override void Init(){}

    /// <summary>
    /// All'inizializzazione del gioco viene segnalato al Core il Manager 
    /// e vengono impostati i delegate di chiusura dei popup.
    /// Viene inoltre precaricato gli shader in GPU.
    /// </summary>
    public override void OnAwake()
    {
        // Registers this manager so that Core routes later callbacks and dialogs here; it must run
        // before any request that replies through Core.manager.
        Core.Instance.manager = this;
        Shader.WarmupAllShaders();
        ((ExitPopUp)Dialog).setDelegate(CancelDialog);
        overwriteDialog.setDelegate(CancelDialog);
        // Prepares the loading phrases shown while the startup chain runs.
        generaFrasiCaricamento();
    }

    /// <summary>
    /// Entry point of the startup chain. Offline, the Facebook and social flags are cleared first
    /// so that every later step takes the local-only branch.
    /// </summary>
    public void initLoading(bool isConnected)
    {
        if (isConnected)
        {
            Core.Instance.isConnected = true;            
            // The version check always uses the "androidVersion" endpoint, and the reply is
            // compared in versionCallBack.
            HTTPRequest.Instance.Send("androidVersion",MetodoHTTP.GET,null,string.Empty,versionCallBack,ErrorCallBack,false);    
        }
        else 
        {
            Core.Instance.isFacebookLoad = false;
            Core.Instance.isSocialMobile = false;
            manageFileLog();
        }
    }

    public void versionCallBack(BSResponse response)
    {
        goProgressBar();
        // If the reply is not a JSON object (an error page, no answer), result is null and the game
        // starts offline, as when the server cannot be reached.
        Dictionary<string, object> result = GSJson.Deserialize(response.Text) as Dictionary<string, object>;
        if (result == null)
        {
            Core.Instance.isConnected = false;
            initLoading(false);
            return;
        }
        object value;
        string version = string.Empty;
        if (result.TryGetValue("Version", out value))
        {
            version = Convert.ToString(value);
        }        
        // A missing "Version" leaves version empty, which never equals the constant, so the player gets
        // the new-version popup rather than a silent start.
        if(version.Equals(iOSVersion))
            Core.Instance.initSocial();   
        else
            Core.Instance.showNewVersionPopup();
    }

    /// <summary>
    /// The local save is read if it exists and created otherwise, so that addCannon and later steps
    /// always have a save to act on.
    /// </summary>
    public void manageFileLog()
    {
        bool exist = FileLog.Instance.FileExist();
        if (exist)
            FileLog.Instance.ReadFile();
        else 
            FileLog.Instance.CreateFile();

        // The cannon boost is added before any server sync, so it is part of the save that
        // sendFilelog uploads.
        addCannon();

        if (Core.Instance.isConnected)
            Core.Instance.setPushNotifications();
        else
            checkPreferences();
            
    }

    public void sendFilelog()
    {
        FileLog.Instance.SendData(FileLog.Instance.Save(), FileLogCallBack, filelogSendinCheckFriend);
    }

    /// <summary>
    /// An empty reply means there is no conflict and loading continues. "TimeOut" is a sentinel
    /// string. Any other text is the competing server save, which the overwrite dialog offers to
    /// the player.
    /// </summary>
    void FileLogCallBack(String data)
    {
        if (string.IsNullOrEmpty(data))
            checkPreferences();
        else if (data == "TimeOut")
            Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, Localization.Get("NoConnection"), string.Empty);
        else                                                     
            overwriteDialog.setActive(true, Localization.Get("TwoSavedGames"), data); 
    }

    /// <summary>
    /// The startup chain continues from here only when nothing was sent. When a send happened,
    /// FileLogCallBack continues it instead, so it never runs twice.
    /// </summary>
    void filelogSendinCheckFriend(bool isSended)
    {
        if (!isSended)
            checkPreferences();
    }

    /// <summary>
    /// Chiamato alla fine per decidere se caricare dai preferences di mobile o dal file del server. Se si è connessi allora viene inviato un messaggio al server per richiedere
    /// il file dei preferences. Alternativamente viene avviato il gioco.
    /// </summary>
    public void checkPreferences()
    {
        if (Core.Instance.isConnected)        
            Core.Instance.readPreferencesFile();                   
        else
            startGame();                   
    }
    
    #region Check Facebook

    /// <summary>
    /// Richiamato per controllare se l'utente aveva già i preferences di facebook. Se non li possiede
    /// richiede l'inizializzazione di Facebook per recuperare le informazioni associate all'utente.
    /// </summary>
    public void checkFB()
    {
        // An "FB" preference of "false" records that the player declined Facebook earlier, so the
        // login prompt is not shown on every launch. A missing key or any other value triggers
        // login.
        goProgressBar();
        if (PlayerPrefs.HasKey("FB"))
        {
            if (PlayerPrefs.GetString("FB").Equals("false"))
            {
                Core.Instance.isFacebookLoad = false;
                checkBonusGiornaliero();
            }
            else
                FBLogin();
        }
        else
            FBLogin();
    }

    public void FBLogin()
    {
        // The handler is detached inside FBInitiated, so repeated calls to FBLogin do not stack up
        // handlers.
        SPFacebook.instance.OnInitCompleteAction += FBInitiated;
        SPFacebook.instance.Init();
    }

    /// <summary>
    /// Inizializzazione di Facebook. Si verifica se l'utente era già stato connesso in passato.
    /// Viene richiamata la procedura di Facebook per ottenere i dati dell'utente.
    /// Altrimenti viene richiamata la procedura per una connessione nuova.Se l'utente inserisce le giuste credenziali 
    /// allora viene inizializzata la procedura come da caso precedente. 
    /// </summary>
    public void FBInitiated()
    {
        SPFacebook.instance.OnInitCompleteAction -= FBInitiated;
        if (SPFacebook.instance.IsLoggedIn)
        {
            Core.Instance.isFacebookLoad = true;
            SPFacebook.instance.API("/me?fields=id,name,email,first_name,last_name,friends.fields(installed,id,name,picture),currency,picture,locale",
                                    Facebook.HttpMethod.GET, LogCallback);
        }
        else
        {
            // This assigns rather than adds, replacing any earlier auth handler. APICallBack
            // removes itself when it runs.
            SPFacebook.instance.OnAuthCompleteAction = APICallBack;
            SPFacebook.instance.Login("email,publish_actions,user_birthday,user_friends");
        }
    }

    /// <summary>
    /// Viene richiamato appena l'utente conferma i dati per partire con la procedura Facebook. Se l'utente non è
    /// riuscito ad ottenere le credenziali quindi la procedura di Facebook le verrà rifiutata.
    /// </summary>
    /// <param name="result">
    /// A <see cref="FBResult"/>
    /// </param>
    void APICallBack(FBResult result)
    {
        // A failed or cancelled login is stored as "FB" = "false", so checkFB skips the prompt
        // next time.
        SPFacebook.instance.OnAuthCompleteAction -= APICallBack;
        if (SPFacebook.instance.IsLoggedIn)
        {
            Core.Instance.isFacebookLoad = true;
            SPFacebook.instance.API("/me?fields=id,name,email,first_name,last_name,friends.fields(installed,id,name,picture),currency,picture,locale",
                                    Facebook.HttpMethod.GET, LogCallback);
        }
        else
        {
            Core.Instance.isFacebookLoad = false;
            PlayerPrefs.SetString("FB", "false");
            Core.Instance.updatePreferencesFile();
            // Only the component is destroyed, not the GameObject, and checkBonusGiornaliero still
            // runs afterwards on the same call.
            Destroy(this);
            checkBonusGiornaliero();
        }
    }

    /// <summary>
    /// Richiamato a seguito della richiesta dei dati dell'utente a Facebook. Viene verificato che ci sia il risultato dell'api di Facebook. 
    /// Nel caso ci sia inizializza la procedura di popolazione dell'utente.
    /// </summary>
    /// <param name="result">
    /// A <see cref="FBResult"/>
    /// </param>
    private void LogCallback(FBResult result)
    {
        // A null or empty Text counts as failure.
        if (!string.IsNullOrEmpty(result.Text))
        {
            PlayerPrefs.SetString("FB", "true");
            Core.Instance.updatePreferencesFile();
            string response = result.Text;
            // The user and friend data must be filled in before the request, because the query
            // uses utente.ID, which DispatchLogCallBack sets.
            DispatchLogCallBack(response);
            HTTPRequest.Instance.Send("User", MetodoHTTP.GET, null, "?FBID=" + Core.Instance.utente.ID, SendDataCallBack, ErrorCallBack, false);
        }
        else
        {
            Core.Instance.isFacebookLoad = false;
            PlayerPrefs.SetString("FB", "false");
            Core.Instance.updatePreferencesFile();
            checkBonusGiornaliero();
        }
    }

    /// <summary>
    /// Richiamato a seguito della richiesta al server per il controllo se l'utente risulta già registrato in passato.
    /// A seguito della risposta avviene una verifica dei flag di risposta che specificano appunto la registrazione e se l'utente ha gia partecipato ad un gioco, quindi 
    /// sorpassare i preferences.
    /// A seguito di questa risposta verranno inizializzate una serie di richieste al server e altre verifiche con client.
    /// </summary>
    /// <param name="response">
    /// A <see cref="BSResponse"/>
    /// </param>
    void SendDataCallBack(BSResponse response)
    {
        // Status 1000 is treated as a connection failure throughout this file. Every other status
        // is parsed as data.
        if(response.Status != BSResponse.NoAnswer)
        {
        bool isAvatarUpdated, isRegistered;
        Core.Instance.utente.Deserialize(GSJson.Deserialize(response.Text), out isAvatarUpdated, out isRegistered);
        // isRegistered false means the user is not registered yet. isAvatarUpdated false means a registered user
        // whose avatar data still needs updating. Both branches end in SendFriendToServer.
        if (!isRegistered)
            HTTPRequest.Instance.Send("UserRegister", MetodoHTTP.POST, Core.Instance.utente.Serialize(), null, RegisterCallback, ErrorCallBack, false);
        else if (!isAvatarUpdated)
            HTTPRequest.Instance.Send("UpdateUserData", MetodoHTTP.POST, Core.Instance.utente.SerializeForAvatar(), null, AvatarCallBack, ErrorCallBack, false);
        else
            SendFriendToServer();
        }
        else 
        {
            Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, Localization.Get("NoConnection"), string.Empty);
        }
    }

    void AvatarCallBack(BSResponse response)
    {
        if (response.Status != BSResponse.NoAnswer)        
            SendFriendToServer();
        else         
            Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, Localization.Get("NoConnection"), string.Empty);        
    }

    void RegisterCallback(BSResponse response)
    {
        if (response.Status != BSResponse.NoAnswer)
        {
            Dictionary<string, object> result = GSJson.Deserialize(response.Text) as Dictionary<string, object>;
            object error;
            if (result.TryGetValue("Error", out error))
            {
                string message = error as string;
                switch (message)
                {
                    case "Email_already_exist":
                        // When the email is taken, a placeholder address is built from the
                        // lowercased name and surname with spaces turned into underscores, for
                        // example "Ann Lee" becomes "ann" + "lee" + "@players.example".
                        // Registration is then retried once; if the placeholder is taken too, it
                        // ends like any other error code, in the error dialog.
                        string email = Core.Instance.utente.name.ToLower().Replace(' ', '_') + Core.Instance.utente.surname.ToLower().Replace(' ', '_') + "@players.example";
                        if (email != Core.Instance.utente.email)
                        {
                            Core.Instance.utente.email = email;
                            HTTPRequest.Instance.Send("UserRegister", MetodoHTTP.POST, Core.Instance.utente.Serialize(), null, RegisterCallback, ErrorCallBack, false);
                            break;
                        }
                        goto default;
                    default:
                        Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, Localization.Get(message), string.Empty);
                        break;
                }
            }
            else
            {
                Core.Instance.utente.Deserialize(GSJson.Deserialize(response.Text));
                SendFriendToServer();
            }
        }
        else
        {
            Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, Localization.Get("NoConnection"), string.Empty);
        }
    }

    void UpdateCallback(BSResponse response)
    {
        if (response.Status != BSResponse.NoAnswer)
            SendFriendToServer();        
        else 
            Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, Localization.Get("NoConnection"), string.Empty);        
    }

    /// <summary>
    /// Richiesta al server per l'invio degli amici. Dopo successo o già loggato.
    /// </summary>
    void SendFriendToServer()
    {
        // Only friends that survived DispatchLogCallBack are sent. An empty friend list still
        // posts an empty array.
        goProgressBar();
        ListMap map = new ListMap();
        map.Add("FBID", Core.Instance.utente.ID);
        string[] friends = new string[Core.Instance.amici.Count];
        for (int i = 0; i < friends.Length; i++)
            friends[i] = Core.Instance.amici[i].ID;
        map.Add("Friends", friends);
        byte[] data = GSJson.Serialize(map);
        HTTPRequest.Instance.Send("Friends", MetodoHTTP.POST, data, null, CheckFriendCallBack, ErrorCallBack, false);
    }

    /// <summary>
    /// Una volta ottenuto i risultati delle richieste la richiesta con i Preferences o meno è finita così come l'invio degli amici e la registrazione. Quindi mettendo a true
    /// viene lanciata la procedura di caricamento di un secondo avatar.
    /// </summary>
    /// <param name="response"></param>
    void CheckFriendCallBack(BSResponse response)
    {
        // This check requires exactly 200, unlike the other callbacks, which accept anything
        // except 1000.
        if (response.Status == 200)
        {
            Core.Instance.isAvatarLoading = true;
            checkBonusGiornaliero();
        }
        else 
            Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, Localization.Get("NoConnection"), string.Empty);       
    }

    /// <summary>
    /// Funzione di popolazione dei dati dell'utente.
    /// </summary>
    /// <param name="response"></param>
    static void DispatchLogCallBack(String response)
    {
        Dictionary<string, object> result = GSJson.Deserialize(response) as Dictionary<string, object>;

        object friends;
        List<object> friendsData = new List<object>();
        // Without a "friends" key the list stays empty, so no friends are added but the user data
        // is still filled in.
        if (result.TryGetValue("friends", out friends))
        {
            friendsData = (List<object>)((Dictionary<string, object>)friends)["data"];
        }
        for (int i = 0; i < friendsData.Count; i++)
        {
            Friend friend = new Friend();
            friend.DeserializeFromFB(friendsData[i]);
            // Entries that failed to parse from Facebook are dropped rather than stored.
            if (!friend.isNull)
                Core.Instance.amici.Add(friend);
            else
                friend = null;
        }
        Core.Instance.utente.DeserializeFromFB(result);
    }
    #endregion

    #region CheckBonus Giornaliero
    void checkBonusGiornaliero()
    {
        // This seeds "CollectedBonus", while the bonus reply and errors write "BonusCollected".
        // These are two different keys.
        if(!PlayerPrefs.HasKey("CollectedBonus"))
            PlayerPrefs.SetString("CollectedBonus","False");
        // Without a social user id there is nothing to query, so the game starts without a daily
        // bonus.
        if (Core.Instance.utente.UiD != null)
        {
            DateTime UnixDate = new DateTime(1970, 1, 1);
            TimeSpan elapsedTime = DateTime.UtcNow - UnixDate;
            // This sends the UTC clock as seconds since 1970, for example 1,700,000,000.
            // Convert.ToInt32 overflows after 2^31-1 seconds.
            int time = Convert.ToInt32(elapsedTime.TotalSeconds);
            string urlTimestamp = "?Timestamp=" + time + "&IDSocial=" + Core.Instance.utente.IDSocial + "&IDUserSocial="+Core.Instance.utente.UiD;
            HTTPRequest.Instance.Send("entry", MetodoHTTP.GET, null, urlTimestamp, BonusCallback, ErrorCallBack, false);
        }
        else
        {
            startGame();
        }
    }

    void BonusCallback(BSResponse response)
    {
        goProgressBar();
        if (response.Status == 200)
            DeserializeBonus(response.Text);
        else 
        {
            // On a connection failure the bonus is marked as not collected and the timeout dialog
            // follows. Other error statuses start the game directly.
            if (response.Status == BSResponse.NoAnswer)
            {
                PlayerPrefs.SetString("BonusCollected", "False");
                Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, Localization.Get("NoConnection"), string.Empty);
            }
            else           
                startGame();            
        }
    }

    void DeserializeBonus(string data)
    {
        Dictionary<string, object> result = GSJson.Deserialize(data) as Dictionary<string, object>;
        object entries;
        // Missing fields leave the previous values unchanged. The game starts regardless.
        if (result.TryGetValue("Entries", out entries))       
            Core.Instance.utente.bonusConsecutiveDays = Convert.ToInt32(entries);
        object reward;
        if (result.TryGetValue("Reward", out reward))       
            Core.Instance.utente.bonusReward = Convert.ToInt32(reward);
        object collected;
        if (result.TryGetValue("Collected", out collected))       
            PlayerPrefs.SetString("BonusCollected", Convert.ToString(collected));

        startGame();
    }
    #endregion

    #region CallBack
    /// <summary>
    /// Funzione generica di chiusura del popup. Ogni procedura che comporta un errore oppure un testo da visualizzare viene richiamata questa funzione.
    /// </summary>
    /// <param name="type"> Tipo del popup</param>
    void CancelDialog(TypeExitPopUp type, bool isOverWrite = false)
    {
        // Choosing to overwrite uploads the local save. Declining keeps the server's copy by
        // loading preferences.
        if (type == TypeExitPopUp.FileLogPopUp)
        {
            if (isOverWrite)
                FileLog.Instance.SendData(FileLog.Instance.Save(), FileLogCallBack, null);
            else
                checkPreferences();
        }
        else if (type == TypeExitPopUp.TimeOutJusApi)
        {
            // After a timeout the session is logged out, if Facebook was initialised, and the game
            // starts offline.
            Core.Instance.isFacebookLoad = false;
            if(SPFacebook.instance.IsInited)
                SPFacebook.instance.Logout();
            startGame();
        }
    }

    /// <summary>    
    /// Procedura di risposta alla verifica se sovrascrivere le informazioni del file logbook.
    /// Se è vuoto, allora viene inviato il file. Se cè un TimeOut o cè una connessione scadente viene mostrato il popup di errore.
    /// </summary>
    /// <param name="data"></param>
    public void OverWrite(string data)
    {
        if (string.IsNullOrEmpty(data))       
            FileLog.Instance.SendData(FileLog.Instance.Save(), FileLogCallBack, null);        
        else 
        {
            if(data == "TimeOut")
                Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, Localization.Get("NoConnection"), string.Empty);
        }
    }
    #endregion

    /// <summary>
    /// Server errors are ignored here. Failure handling relies on the status checks in each success
    /// callback.
    /// </summary>
    private static void ErrorCallBack(bool isError)
    {
    }

    public void addCannon()
    {
        // Each save holds at most one cannon boost, so running this on every launch does not add
        // duplicates.
        if (!Core.Instance.utente.listaBoost.getTipoBoost(TipoBoost.Cannon))
        {
            ItemBoost boost = new ItemBoost();
            boost.setItemBoost(5,"cannon","cannone",1,TipoBoost.Cannon);
            Core.Instance.utente.listaBoost.Add(boost);
        }
    }

    public void startGame()
    {
        Application.LoadLevel("Start");
    }
}
