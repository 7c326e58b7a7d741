/*
 * Holds the game's process-wide state and connects it to Android platform services: a lazily
 * created singleton carries the user, market, friend lists and current screen manager, and routes
 * billing, Google Play sign-in, push registration, ads, rating prompts and local notifications to
 * them. Rating status, an "FB" value and the push registration id live in PlayerPrefs and are
 * mirrored to a JSON file under the persistent data path. readPreferencesFile copies that file
 * back into PlayerPrefs and then, on the Loading scene, hands control to the LoadingManager.
 * Purchases and coin grants update the user, then save and send the file log, whose callback may
 * open dialogs. Several callbacks cast the current manager to a specific subclass, so they expect
 * the matching scene to be active.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using Ionic.Zlib;

public class Core
{
    /// <summary>
    /// Raised by PropagateSound; subscribers receive the new audio on/off state.
    /// </summary>
    public delegate void SoundManager(bool isPlay);
    public event SoundManager Play;
    public delegate void LoadingPage(bool isLoading);
    public event LoadingPage LoadActive;

	//file che contiene le preferenze di gioco
	private const string filepath = "preferences.dat";
	/// <summary>
	/// Evaluated when the singleton is constructed; joined with filepath it gives the full path
	/// that both preference methods read and write.
	/// </summary>
	private string AppPath = Application.persistentDataPath + "/prefs/";
		
	//id della classifica
	public const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	
	//ID corrispondenti ai 6 achievement del gioco
	public const string ACHIEVEMENT_1 = "YOUR_ACHIEVEMENT_ID_1";
	public const string ACHIEVEMENT_2 = "YOUR_ACHIEVEMENT_ID_2";
	public const string ACHIEVEMENT_3 = "YOUR_ACHIEVEMENT_ID_3";
	public const string ACHIEVEMENT_4 = "YOUR_ACHIEVEMENT_ID_4";
	public const string ACHIEVEMENT_5 = "YOUR_ACHIEVEMENT_ID_5";
    public const string ACHIEVEMENT_6 = "YOUR_ACHIEVEMENT_ID_6";
	
	//punteggio necessario per sbloccare i relativi achievement
	public const int ACHIEV_1_SCORE = 500;
	public const int ACHIEV_2_SCORE = 2500;
	public const int ACHIEV_3_SCORE = 5000;
	public const int ACHIEV_4_SCORE = 10000;
	public const int ACHIEV_5_SCORE = 15000;
    public const int ACHIEV_6_SCORE = 20000;
	
	//messaggio da mostrare quando chiediamo rate
	public const string rateText = "If you enjoy Jumping Sushi, please take a moment to rate it. Thanks for your support!";
	public const string rateUrl = "market://details?id=com.Gardemex.JumpingSushi";
	
	//indica se l'audio del gioco è attivo oppure no
	public bool AudioSet = true;
	
	public bool isChallenge;
	public bool firstTime = true, firstLoad = true;
	
	//indica se abbiamo fatto la richesta d achievements o di login a facebook allora ricarichiamo subito la scene e mostriamo i risultati
	public bool isFacebookLoad;
	
	public bool isSocialMobile;
	
	//valore che indica se mostrare oppure no il pop-up
	public bool setLocalScore = true;
	
	//manager delle schermate del gioco
	public AbstractManager manager;
	public bool noInitialConnection;
	public bool isConnected;
	
	public PageScene paginaCorrente;
	public string Locale;
	
	//sfida singola e avatar caricato della sfida
	public Challenge challenge;
	public bool challengesDownloaded;
	public bool isAvatarLoading;
	public string challengeID;
	
	//partite effettuare
	public int gamesPlayed;
	/// <summary>
	/// Set by InterstitialAdDidLoadAction and cleared by showInterstitial, so each successful load
	/// allows at most one display.
	/// </summary>
	private bool adLoaded;
	
	//classi che dividono le diverse sezioni del gioco
	public Market market;
	
	public ListFriend amici;
	public List<string> InviteFriends;
	public User utente;
	
	private static Core _instance;
	byte[] filelog;

	/// <summary>
	/// Picks the localization from the system language, subscribes the billing handlers, and
	/// creates the collections so later methods can use them without null checks.
	/// </summary>
	public Core()
	{
		//lo setto a italiano se il gioco è in italiano senno inglese
		
		var lang = Application.systemLanguage.ToString();
		if(lang.Equals("Italian")) Localization.language = lang;
		else Localization.language = "English";
		
		//listeners per eventi sui acquisti in-app del gioco
        AndroidInAppPurchaseManager.ActionProductPurchased 		+= OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed 		+= OnProductConsumed;
	    AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinished;
	    AndroidInAppPurchaseManager.ActionBillingSetupFinished	+= OnBillingConnected;	

        amici  		  = new ListFriend();
		utente 		  = new User();
		InviteFriends = new List<string>();
		market 		  = new Market();
	}
	
	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>
	/// The instance.
	/// </value>
	public static Core Instance
	{
		// The instance is created on first access, so the constructor's subscriptions and language
		// choice happen then.
		get {
			if( _instance == null )
				_instance = new Core();
			return _instance;
		}
	}
	
	public AudioManager audio{ get; set; }
	
	/// <summary>
	/// Updates the preferences file.
	/// </summary>
	public void updatePreferencesFile()
	{
		//se non esiste la cartella creala
		if(!File.Exists(AppPath + filepath))
		{
			// Runs only when the file is missing. Creating a directory that already exists is
			// harmless.
			Directory.CreateDirectory(AppPath);
		}
		
		var dictionary = new Dictionary<string, object>();

		//controlliamo se della partita è stata memorizzata in PlayerPrefs e se si aggiorniamo il dizionario
		if(PlayerPrefs.HasKey("Rated"))
			dictionary.Add("Rated", PlayerPrefs.GetString("Rated"));
		
		if (PlayerPrefs.HasKey("FB"))
			dictionary.Add("FB", PlayerPrefs.GetString("FB"));
		
		if (PlayerPrefs.HasKey("CMID"))
			dictionary.Add("CMID", PlayerPrefs.GetString("CMID"));
		
		//serializzazione del dizionario
		var serializedDictionary = MiniJSON.Json.Serialize(dictionary);

		//converto in byte
		byte[] dataToSend = Encoding.UTF8.GetBytes(serializedDictionary);
		
		// Overwrites the previous file. For example, if only "Rated" is set to "No", the file
		// holds a single entry for "Rated".
		File.WriteAllBytes(AppPath+filepath, dataToSend);
	}

	/// <summary>
	/// On first run the file is missing, so it is first written from whatever PlayerPrefs already
	/// holds, and the read then returns those same values.
	/// </summary>
	public void readPreferencesFile()
	{
	    if(!File.Exists(AppPath + filepath)) updatePreferencesFile();

	    byte[] data = File.ReadAllBytes(AppPath + filepath);

		string currentSave = Encoding.UTF8.GetString(data);

		//deserializziamo il dizionario
		var dictionary = GSJson.Deserialize(currentSave) as Dictionary<string, object>;

		object ratedValue, fbValue, cmidValue;

		// Each stored value is converted back to a string and written to PlayerPrefs. Keys absent
		// from the file leave PlayerPrefs untouched.
		if(dictionary.TryGetValue("Rated", out ratedValue))
		{
			string rated = Convert.ToString(ratedValue);
			PlayerPrefs.SetString("Rated", rated);
		}

        if(dictionary.TryGetValue("FB", out fbValue))
		{
			string notification = Convert.ToString(fbValue);
			PlayerPrefs.SetString("FB", notification);
		}

		if(dictionary.TryGetValue("CMID", out cmidValue))
		{
			string cmid = Convert.ToString(cmidValue);
			PlayerPrefs.SetString("CMID", cmid);
		}

		// Continues the boot sequence only on the Loading scene: offline goes straight to
		// startGame, connected goes on to checkFB.
		if (Application.loadedLevelName.Equals("Loading"))
        {
			if(!isConnected) ((LoadingManager)manager).startGame();
			else ((LoadingManager)manager).checkFB();
		}
	}

	/// <summary>
	/// Propagates the sound.
	/// </summary>
	/// <param name="isPlay">If set to <c>true</c> is play.</param>
	public void PropagateSound (bool isPlay) {
		//imposto a true o false la variabile che dice se il gioco sta suonando un brano o meno
		_instance.AudioSet = isPlay;
		
		//chiamiamo l'evento play nelle classi che hanno registrato il metodo
		Play(isPlay);
	}

	/// <summary>
	/// Appends in order. Duplicates and entries already in the list are kept.
	/// </summary>
	public void AddInviteFriendList(List<string> list)
	{
		for(int i = 0; i < list.Count; i++)
		{
			InviteFriends.Add(list[i]);
		}
	}
	
	/// <summary>
	/// Instantiate the specified prefab.
	/// </summary>
	/// <param name="prefab">Prefab.</param>
	public GameObject instantiate(UnityEngine.Object prefab)
	{
		GameObject obj = GameObject.Instantiate (prefab) as GameObject;
	
		return obj;
	}
	
	/// <summary>
	/// Looks up the market money entry by its store code and parses its value string as an integer;
	/// a value of "100" adds 100 coins.
	/// </summary>
	public void addMoneyBoost(string id){
		utente.money += int.Parse (market.money.getFromMktCode(id).value);
	}	
	
	/// <summary>
	/// Buy Something like a character or a boost.
	/// </summary>
	/// <param name="item">Item.</param>
	public void newItem(MarketItem item){
		//imposta lo stato come comprato (UNLOCKED)
		if(item.maxLevel > 1) {
			market.boosts.itemUpgraded(item);
			utente.addOrUpgrade(item,true);
		}
		else {
			market.characters.itemUpgraded(item);
			utente.addOrUpgrade(item,false);
		}
		
		//aggiorna file di log
		filelog = FileLog.Instance.Save();
		FileLog.Instance.SendData(filelog, JusCallBack);
	}
	
	/// <summary>
	/// Re-applies owned items to the market catalogue. Boosts also pass the level the user reached,
	/// characters only their ID.
	/// </summary>
	public void checkAlreadyPurchasedItems(bool isBoost){
		if (!isBoost){
			for(int i = 0; i < utente.listaCharacter.Count; i++){
				market.characters.unlockByID(utente.listaCharacter[i].ID);
			}
		} else {
			for(int i = 0; i < utente.listaBoost.Count; i++){
				market.boosts.unlockByID(utente.listaBoost[i].ID, utente.listaBoost[i].LevelUnlocked);
			}
		}
	}
	
	public bool isGamePurchased(){
		return utente.isFull;
	}
	
	/// <summary>
	/// Clears the file log callback first. Empty data means nothing to report, "TimeOut" opens the
	/// timeout dialog, and any other text is passed to the overwrite dialog as a competing saved
	/// game.
	/// </summary>
	void JusCallBack(String data)
	{
		FileLog.Instance.setNullCallBack();
		if(!string.IsNullOrEmpty(data)) 
		{
			if (data != "TimeOut") manager.overwriteDialog.setActive(true, Localization.Get("TwoSavedGames"), data);
			else manager.Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, String.Empty, String.Empty);
		}
	}

    /// <summary>
    /// The message key is built from the response code, so response 0 looks up "GoogleBilling_0".
    /// The extra-life product resumes gameplay whether or not consumption succeeded. Other products
    /// credit coins, save and refresh the money display only on success.
    /// </summary>
    private void OnProductConsumed(BillingResult result)
	{
        manager.marketDialog.setOkMessage(Localization.Get("GoogleBilling_"+result.response));
	    if (result.isSuccess)
	    {
            if (result.purchase.SKU == "jumpingsushi_life")
            {
                manager.marketDialog.Close();
                ((GameplayManager)manager).jumpAgain();
            }
            else
            {
                addMoneyBoost(result.purchase.SKU);
                filelog = FileLog.Instance.Save();
                FileLog.Instance.SendData(filelog, JusCallBack);
                ((MarketManager) manager).updateMoney();
            }
        }
        else
        {
            if (result.purchase.SKU == "jumpingsushi_life")
            { 
                manager.marketDialog.Close();
                ((GameplayManager)manager).jumpAgain();
            }
        }
	}
	
	/// <summary>
	/// Gamś played. called to check if the game could show an interstitial or not
	/// </summary>
	public void gamePlayed(){
		gamesPlayed++;
		if(!isGamePurchased()) {
			if ((gamesPlayed%2)==0){
				//load interstitial add for next times
				loadInterstitial();
			} else {
				showInterstitial();
			}
		}
				
		// Defaulting to "No" makes the check below prompt the user. "Yes" or "Never", written by
		// onRatePopUpClose, suppress the prompt.
		if(!PlayerPrefs.HasKey("Rated")) 
		{
			PlayerPrefs.SetString("Rated","No");
		}
		
		if(gamesPlayed == 9)
		{
			if(PlayerPrefs.GetString("Rated").Equals("No"))
			{
				rateUs();
			}
			gamesPlayed = 0;
		}
	}

	/// <summary>
	/// The listener is registered before connect() so the connection result cannot be missed.
	/// </summary>
	public void initSocial(){
		//register to ActionConnectionResultReceived event
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
		
		//Start client connection
		GooglePlayConnection.instance.connect();
	}
	
	/// <summary>
	/// The listener is removed only on success, so after a failure it stays subscribed and a later
	/// attempt's result is handled too. On the Loading scene the file log step runs whatever the
	/// outcome.
	/// </summary>
	private void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
		//remove listener	
		if(result.IsSuccess) {

			GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
			isSocialMobile = true;
		    noInitialConnection = false;
		    Instance.utente.UiD = getMobileSocialID();
	    }

		if (Application.loadedLevelName.Equals("Loading")) ((LoadingManager) manager).manageFileLog();
	}

    /// <summary>
    /// Returns an empty string when no Google Play player is signed in.
    /// </summary>
    public string getMobileSocialID()
    {
	    return GooglePlayManager.instance.player != null ? GooglePlayManager.instance.player.playerId : string.Empty;
    }
    
    /// <summary>
    /// With no stored registration id, or an empty one, it registers the device and waits for one
    /// of the two handlers. Otherwise it reuses the stored id. Every path ends in sendFilelog on
    /// the LoadingManager.
    /// </summary>
    public void setPushNotifications(){
    	if(!PlayerPrefs.HasKey("CMID") || (PlayerPrefs.GetString("CMID").Equals(String.Empty)))
		{
			GoogleCloudMessageService.instance.addEventListener("cloud_message_service_registration_failed", pushRegistrationFailed);
	    	GoogleCloudMessageService.instance.addEventListener("cloud_message_service_registration_recived", pushRegistrationReceived);
			GoogleCloudMessageService.instance.RgisterDevice();
		} 
		else 
		{
			Instance.utente.CMID = PlayerPrefs.GetString("CMID");
			((LoadingManager) manager).sendFilelog();
		}
    }
	
	/// <summary>
	/// Removes both listeners so a later registration does not trigger them twice. It then stores
	/// the new id on the user and in PlayerPrefs, resaves an existing file log and sends it.
	/// </summary>
	private void pushRegistrationReceived() {
		
		GoogleCloudMessageService.instance.removeEventListener("cloud_message_service_registration_failed", pushRegistrationFailed);				
		GoogleCloudMessageService.instance.removeEventListener("cloud_message_service_registration_recived", pushRegistrationReceived);
		string regid = GoogleCloudMessageService.instance.registrationId;
		Instance.utente.CMID = regid;
		
		PlayerPrefs.SetString("CMID", regid);
		
		if(FileLog.Instance.FileExist()) 
			FileLog.Instance.Save();
		((LoadingManager) manager).sendFilelog();
	}

    /// <summary>
    /// Boot continues without a registration id.
    /// </summary>
    private void pushRegistrationFailed() {
        ((LoadingManager)manager).sendFilelog();
    }
	
	/// <summary>
	/// Método per lo sblocco dei achievements per il livello raggiunto.
	/// </summary>
	public void manageAchievements()
	{
		if(utente.Score >= ACHIEV_1_SCORE)
		{
            GooglePlayManager.instance.UnlockAchievementById(ACHIEVEMENT_1);
			
			if(utente.Score >= ACHIEV_2_SCORE)
			{
				GooglePlayManager.instance.UnlockAchievementById(ACHIEVEMENT_2);
				
				if(utente.Score >= ACHIEV_3_SCORE)
				{
					GooglePlayManager.instance.UnlockAchievementById(ACHIEVEMENT_3);
					
					if(utente.Score >= ACHIEV_4_SCORE)
					{
						GooglePlayManager.instance.UnlockAchievementById(ACHIEVEMENT_4);
						
						if(utente.Score >= ACHIEV_5_SCORE)
						{
							GooglePlayManager.instance.UnlockAchievementById(ACHIEVEMENT_5);
							
							if(utente.Score >= ACHIEV_6_SCORE)
							{
                                GooglePlayManager.instance.UnlockAchievementById(ACHIEVEMENT_6);
							}
						}
					}
				}
			}
		}
	}
	
	public void showAchievements()
	{
		GooglePlayManager.instance.ShowAchievementsUI();
	}
	
	/// <summary>
	/// The handler quits the app on any answer. Only YES opens the store page first.
	/// </summary>
	public void showNewVersionPopup() 
	{
		AndroidDialog dialog = AndroidDialog.Create(Localization.Get("UpdateTitle"), Localization.Get("UpdateMessage"), Localization.Get("UpdateYes"), Localization.Get("UpdateNo"));
		dialog.OnComplete += onDialogClose;
	}
	
	private static void onDialogClose(AndroidDialogResult result) 
	{
	    switch (result)
	    {
	        case AndroidDialogResult.YES:
	            AndroidNativeUtility.OpenAppRatingPage(rateUrl);
	            Application.Quit();
	            break;
	        default:
	            Application.Quit();
	            break;
	    }
	}
	
	/// <summary>
	/// Cancels earlier local notifications first so repeated calls do not stack. Random.Range with
	/// integer bounds excludes the upper bound, so the message number is 1 to 3. The delays 172800
	/// and 259200 seconds are 48 and 72 hours.
	/// </summary>
	public void setUpNotifications() 
	{
		AndroidNotificationManager.instance.CancelAllLocalNotifications();
		int messageNumber = UnityEngine.Random.Range(1, 4);
		AndroidNotificationManager.instance.ScheduleLocalNotification ("Jumping Sushi", Localization.Get("Notification" + messageNumber), 172800);
		messageNumber = UnityEngine.Random.Range(1, 4);
        AndroidNotificationManager.instance.ScheduleLocalNotification("Jumping Sushi", Localization.Get("Notification" + messageNumber), 259200);

	    DateTime now = DateTime.Now;
	    // Time until 19:00 tomorrow; at 10:00 now this is 33 hours, or 118800 seconds.
	    TimeSpan diff = now.Date.AddDays(1).AddHours(19) - now;
        AndroidNotificationManager.instance.ScheduleLocalNotification("Jumping Sushi", Localization.Get("DailyBonusNotification"), Convert.ToInt32(diff.TotalSeconds));
	}
	
	/// <summary>
	/// Shows the leaderboard.
	/// </summary>
	public void showLeaderboard()
	{
		GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
		GooglePlayManager.instance.loadLeaderBoards();
	}
	
	//for test purpose
	private void OnLeaderBoardsLoaded(GooglePlayResult result) {
		string disp = "";
		// Unsubscribes at once so each showLeaderboard call handles exactly one load result.
		GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;

        if (result.isSuccess)
        {
            if (GooglePlayManager.instance.GetLeaderBoard(LEADERBOARD_ID) != null) GooglePlayManager.instance.showLeaderBoardById(LEADERBOARD_ID);
            else disp += "Leader boards loaded: " + LEADERBOARD_ID + " not found in leader boards list";
        }
		else {
			AndroidMessage.Create("Leader-Boards Loaded error: ", result.message);
		}
	}

	/// <summary>
	/// Submits the score.
	/// </summary>
	public void submitScore()
	{
		GooglePlayManager.ActionSoreSubmited += OnScoreSubmited;  
        GooglePlayManager.instance.submitScoreById(LEADERBOARD_ID, utente.Score);
	}
	
	//for test purpose
	private void OnScoreSubmited(GP_GamesResult result) {
		GooglePlayManager.ActionSoreSubmited -= OnScoreSubmited;
	}
	
	/// <summary>
	/// Shows the rate us popup.
	/// </summary>
	public void rateUs()
	{
		AndroidRateUsPopUp popup = AndroidRateUsPopUp.Create("Rate Us", rateText, rateUrl);
		popup.OnComplete += onRatePopUpClose;
	}
	
	/// <summary>
	/// Each answer is stored in PlayerPrefs and written to the preferences file. Results other than
	/// the three listed leave the stored value unchanged.
	/// </summary>
	private void onRatePopUpClose(AndroidDialogResult result)
	{
		switch (result)
		{
			case AndroidDialogResult.RATED:
				PlayerPrefs.SetString("Rated","Yes");
				updatePreferencesFile();
				break;
			case AndroidDialogResult.REMIND:
				PlayerPrefs.SetString("Rated","No");
				updatePreferencesFile();
				break;
			case AndroidDialogResult.DECLINED:
				PlayerPrefs.SetString("Rated","Never");
				updatePreferencesFile();
				break;
		}
	}
	
	/// <summary>
	/// Loads the interstitial.
	/// </summary>
	public void loadInterstitial()
	{
		if(!AndroidAdMobController.instance.IsInited) AndroidAdMobController.instance.Init("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
		AndroidAdMobController.instance.OnInterstitialLoaded += InterstitialAdDidLoadAction;
		AndroidAdMobController.instance.OnInterstitialFailedLoading += InterstitialAdLoadFailed;
		AndroidAdMobController.instance.LoadInterstitialAd();
	}

    private void InterstitialAdDidLoadAction()
    {
        AndroidAdMobController.instance.OnInterstitialLoaded -= InterstitialAdDidLoadAction;
        AndroidAdMobController.instance.OnInterstitialFailedLoading -= InterstitialAdLoadFailed;
        adLoaded = true;
    }
	
	/// <summary>
	/// Shows the interstitial.
	/// </summary>
	void showInterstitial()
	{
		if(adLoaded)
		{ 
			adLoaded = false;
			AndroidAdMobController.instance.ShowInterstitialAd();
		}
		else Debug.Log("ad has not been loaded");
	}

    private void InterstitialAdLoadFailed()
    {
        AndroidAdMobController.instance.OnInterstitialFailedLoading -= InterstitialAdLoadFailed;
        AndroidAdMobController.instance.OnInterstitialLoaded -= InterstitialAdDidLoadAction;
    }
	
	/// <summary>
	/// Loads the Google Play Store.
	/// </summary>
	public void loadMarket() {
		AndroidInAppPurchaseManager.instance.loadStore("YOUR_GOOGLE_PLAY_LICENSE_KEY");
	}
	
	/// <summary>
	/// Shares the current user score as text.
	/// </summary>
	public void shareScore()
	{
		AndroidSocialGate.StartShareIntent("Jumping Sushi", Localization.Get("ShareScore"), _instance.utente.Score.ToString());
	}
	
	//per comprare il prodotto
	private void OnProductPurchased(BillingResult result)
	{
	    AndroidNativeUtility.HidePreloader();
	    if(result.isSuccess) {
		    if(result.purchase.SKU.Equals("jumpingsushi_pro"))
			{
				//utente non ha pi bisogno degli ads
				utente.isFull = true;
				utente.money = utente.money + 1000;
                filelog = FileLog.Instance.Save();
                FileLog.Instance.SendData(filelog, JusCallBack);
				manager.marketDialog.setOkMessage(result.message);
			}
            else AndroidInAppPurchaseManager.instance.consume(result.purchase.SKU);
		} else if (result.response == 7) {
			if(result.purchase.SKU.Equals("jumpingsushi_pro"))
			{
				//utente non ha pi bisogno degli ads
				utente.isFull = true;
				utente.money = utente.money + 1000;
                filelog = FileLog.Instance.Save();
                FileLog.Instance.SendData(filelog, JusCallBack);
				manager.marketDialog.setOkMessage(result.message);
			}
            else AndroidInAppPurchaseManager.instance.consume(result.purchase.SKU);
		}
        else if(result.purchase.SKU.Equals("jumpingsushi_life"))
        {
            ((GameplayManager)manager).editRessTimes(-1);
            ((GameplayManager)manager).activeExtraLifeButton();
        }
		else manager.marketDialog.setOkMessage(result.message);
	}
	
	/// <summary>
	/// Runs once per subscription. On success it requests product details, whose result goes to
	/// OnRetriveProductsFinished.
	/// </summary>
	private void OnBillingConnected(BillingResult result) {
	    AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
	    if (result.isSuccess) {
            AndroidInAppPurchaseManager.instance.retrieveProducDetails();
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinished;   
	    }
	}
	
	/// <summary>
	/// When the pro product is owned, it loads or creates the file log and marks the user full. It
	/// saves only when that flag actually changes, so it never rewrites the log without a change.
	/// </summary>
	private void OnRetriveProductsFinished(BillingResult result) 
	{
        AndroidNativeUtility.HidePreloader();
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinished;
        if (result.isSuccess) {
	        if(AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased("jumpingsushi_pro"))
	        {
	            if (FileLog.Instance.FileExist()) FileLog.Instance.ReadFile();
	            else FileLog.Instance.CreateFile();

	            if (!utente.isFull)
	            {
	                utente.isFull = true;
	                filelog = FileLog.Instance.Save();
	            }
	        }
        }
	}
	
	/// <summary>
	/// Buy the specified product from the Google Play Store.
	/// Passing it the product id.
	/// </summary>
	/// <param name="marketCode">Market code.</param>
	public void purchaseFromStore(string marketCode)
 	{
		AndroidInAppPurchaseManager.instance.purchase(marketCode);
	}
}
