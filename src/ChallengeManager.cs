/*
 * Runs the challenge list scene: it registers itself with Core, checks the connection, downloads
 * the user's challenges and fills a grid with one row per challenge. OnAwake starts the
 * asynchronous connection check, and its callback requests the list, whose answer is deserialized
 * into the user object and flagged as downloaded on Core. Init reads the user's list and, when
 * online and logged in, runs Populate; otherwise a shared pop-up shows one of several messages. A
 * second pop-up posts a new challenge to the server and, on success, stores it on Core and loads
 * Gameplay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ChallengeManager : AbstractManager {

	ListChallenges challenges;

	public UIGrid grid;
	public UnityEngine.Object prefab;

	public GameObject loading;
	GameObject GSCollider;
	public Challenge challenge;

	// COMPARSA DI SCHERMATE
	public GameObject loadingPopUp;
	public GameObject loadingPopUpAnimation;
	public GameObject loadingPopUpWarning;
	public GameObject loadingPopUpFriends;
	public GameObject loadingPopUpConnection;
	public UILabel loadingPopUpLabel;

	/// <summary>
	/// Set only by internetCallback, so engage does nothing until the connection check has answered
	/// true.
	/// </summary>
	bool isInternet = false;

	//classe quando riceviamo la sfida
	public GameObject popUpChallenge;
	//bottoni di popup
	public GameObject confermaSfida;
	public GameObject riprovaSfida;
	//assegniamo all'immagine  fb
	public UITexture sfidato;
	//assegniamo all'etichetta UIlabel
	public UILabel sfidalbl;


	public override void OnAwake(){
		Debug.Log ("OnAwake");
		Core.Instance.manager = this;
		Core.Instance.paginaCorrente =PageScene.Challenge;
		HTTPRequest.Instance.CheckInternetConnection (internetCallback);
		goProgressBar();
		// Kept so the navigation methods can reactivate it before leaving the scene.
		GSCollider = cCollider.gameObject;
	}


	public override void Init ()
	{
		Debug.Log ("init");
		goProgressBar();
		challenges = Core.Instance.utente.listaChallenges;
		engage ();
	}

//controllo della connessione
	void internetCallback(bool isInternet){
		// Online continues to the download; offline shows the no-connection pop-up and hides
		// GSLoadingPage.
		goProgressBar();
		
		this.isInternet=isInternet;
		if (isInternet) {
			getChallenges();
			
		} else {
			noInternetPopup();

			
			GSLoadingPage.SetActive(false);
		}
		
	}
// se ci sta la connessione
	void engage(){
		Debug.Log (isInternet);
		
		if (isInternet) {
			// Without a login no rows are built; the spinner is hidden and the pop-up asks for
			// login instead.
			if (!SA_Singleton<SPFacebook>.instance.IsLoggedIn){
				loading.SetActive(false);
				noChallsPopup();
				
			}else{
				StartCoroutine(Populate ());
			}
			
		}
	}
	/// <summary>
	/// Escape, polled each frame, goes back to Start.
	/// </summary>
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel("Start");
		}
	}
	void noChallsPopup(){
		// The three pop-up methods share one panel and toggle its child parts, each setting the
		// label from a localization key.
		loadingPopUpConnection.SetActive(false);
		loadingPopUpFriends.SetActive(false);
		
		loadingPopUpLabel.text=Localization.Get("FBRequired");
		loadingPopUpAnimation.SetActive(false);
		loadingPopUpWarning.SetActive(true);
		loadingPopUp.SetActive(true);
	}

	void noInternetPopup(){
		loadingPopUpConnection.SetActive(true);
		loadingPopUpFriends.SetActive(false);
		
		loadingPopUpLabel.text=Localization.Get("NoConnectionChallenges");
		loadingPopUpAnimation.SetActive(false);
		loadingPopUpWarning.SetActive(false);
		loadingPopUp.SetActive(true);
	}

	/// <summary>
	/// With b true the shared pop-up shows its loading state; with b false the whole pop-up is
	/// hidden, though the child parts and label are still reset.
	/// </summary>
	public void setLoadingPopUp (bool b) {
		loadingPopUpConnection.SetActive(false);
		loadingPopUpFriends.SetActive(false);
		
		loadingPopUpAnimation.SetActive(true);
		loadingPopUpWarning.SetActive(false);
		loadingPopUpLabel.text=Localization.Get("Loading");
		loadingPopUp.SetActive(b);
	}
	// se non ci sono amici collegati nel gioco
	void noFBFriends(){
		// Only turns parts on, so parts left active by an earlier call stay visible.
		loadingPopUp.SetActive(true);
		loadingPopUpFriends.SetActive(true);
		loadingPopUpLabel.text=Localization.Get("InviteFriends");
	}


	/// <summary>
	/// Instantiates one prefab row per challenge, starts each row's own Populate coroutine with its
	/// challenge and parents it to the grid. It then waits for the end of the frame before
	/// Reposition. An empty list shows the invite pop-up instead; the loading object is hidden in
	/// both cases.
	/// </summary>
	public IEnumerator Populate () {
		Debug.Log ("Populate");
		int iSize = challenges.Count;

		if(iSize!=0){
			for(int i=0; i<iSize; i++)
			{
				GameObject row = Core.Instance.instantiate(prefab) as GameObject;
				StartCoroutine(row.gameObject.GetComponent<ChallengePrefab>().Populate(challenges[i]));
				row.transform.parent = grid.transform;
				// Reset after parenting, since changing the parent keeps the world scale and can
				// alter the local one.
				row.transform.localScale = new Vector3(1, 1, 1);
				
			}
			yield return new WaitForEndOfFrame();
			grid.Reposition ();
		}else{
			noFBFriends();
		}

		loading.SetActive(false);
	}
	public void repositionGrid (){
		grid.Reposition ();
	}
	// evento sul pulsante che serve per invitare gli amici a giocare
	public void inviteFriends() {
		
		
		string label= Localization.Get("PlayJS");
		// The collider stays on while the request is open; appRequestCallback turns it off
		// whatever the result.
		cCollider.enabled=true;
		FB.AppRequest(label,null, null, null, 0, string.Empty, "Jumping Sushi", appRequestCallback);
	}
	
	void appRequestCallback (FBResult result) {

		cCollider.enabled=false;
	}
	void getChallenges () {
		Debug.Log ("getChallenges()");
		// The user's ID goes as the FBID query parameter of a GET to the challenges endpoint;
		// failures go to errorCallback.
		HTTPRequest.Instance.Send("challenges",MetodoHTTP.GET,null,"?FBID="+Core.Instance.utente.ID, challengesReceived,errorCallback, false);
	}
	void challengesReceived (BSResponse response) {
		goProgressBar();
		Debug.Log ("challangesReceived");
		
		// Only the download is recorded here; rows are built from Init through engage.
		Core.Instance.utente.DeserializeChallenges (response.Text);
		Core.Instance.challengesDownloaded =true;
		
	}

	void errorCallback (bool b) {
		
	}
	public void refresh () {
		// Clears the cached list and its downloaded flag, then reloads this scene.
		Core.Instance.challengesDownloaded = false;
		Core.Instance.utente.listaChallenges = null;
		Application.LoadLevel ("Challenge");
	}

	public void ReturnHome () {
		Core.Instance.paginaCorrente= PageScene.Challenge;
		GSCollider.SetActive (true);
		Application.LoadLevel ("Start");
	}

	public void ReturnGameplay () {
		// Outside a challenge, Gameplay is loaded asynchronously and background audio is started;
		// inside one, this scene is reloaded instead.
		if(!Core.Instance.isChallenge){
		Core.Instance.paginaCorrente= PageScene.Challenge;
		AsyncOperation async = Application.LoadLevelAsync ("Gameplay");
		GSCollider.SetActive (true);
		AudioManager.Instance.PlayAudio(2, true, ClipType.Background, 0);
		StartCoroutine (GamePlay (async));
		}else{
			Core.Instance.paginaCorrente= PageScene.Challenge;
			Application.LoadLevel ("Challenge");
		}
	}

	public void ReturnRanking () {
		Core.Instance.paginaCorrente= PageScene.Challenge;
		GSCollider.SetActive (true);
		Application.LoadLevel ("Classifica");
	}
	
	public void GoMarketScene () {
		Core.Instance.paginaCorrente= PageScene.Challenge;
		AudioManager.Instance.PlayAudio(2, true, ClipType.Background, 0.5f);
		GSCollider.SetActive (true);
		Application.LoadLevel ("Market");
	}
	
	static IEnumerator GamePlay (AsyncOperation async) {
		// Only waits for the load to finish; nothing runs afterwards.
		while(!async.isDone){ yield return null;}
	}



	//ricevi sfida
	public void showPopup(){

		// Copies Core's pending challenge and fills the pop-up with the challenger's picture and
		// name; mandaSfida later reads this copy.
		challenge=new Challenge(Core.Instance.challenge);
		//aggiungiamo popup
		popUpChallenge.SetActive(true);
		//infomazioni di popup
		sfidato.material= new Material(Shader.Find("Unlit/Transparent Colored"));
		sfidato.mainTexture = challenge.challenger.picture;
		sfidalbl.text=Localization.Get("ChallengeRequest")+" "+challenge.challenger.username;
	}
	//inviamo la sfida
	public void mandaSfida(){
		cCollider.enabled=true;
		// The body pairs the user's ID as challenger with the stored challenger's ID as the
		// challenged side, serialized with GSJson and posted to newChallenge.
		ListMap req = new ListMap ();

		//inviamo al server il nostro id e dellavversario
		req.Add("ChallengerFBID",Core.Instance.utente.ID);
		
		req.Add("ChallengedFBID",challenge.challenger.ID);
		
		
		byte[] info = GSJson.Serialize (req);
		HTTPRequest.Instance.Send ("newChallenge",MetodoHTTP.POST,info, null, challCreated,errorCallback, false);
	}
	
	public void rifiutaMandareSfida(){
		//chiude il popup
		popUpChallenge.SetActive(false);
	}
	//aggiunta nuova sfida

	void challCreated (BSResponse response){
		// Re-enables input once the reply arrives. Status 200 reads ChallengeID from the JSON body
		// when present, stores a copy on Core marked as sent rather than received, sets
		// isChallenge and loads Gameplay. No answer, or any other status, reopens the pop-up with
		// the retry button in place of the confirm button, showing a connection message or the
		// server's text.
		cCollider.enabled=false;

		//riceviamo la richiesta
		if(response.Status==200){
			Dictionary<string, object> dict = MiniJSON.Json.Deserialize(response.Text) as Dictionary<string, object>;
			object val;
			if(dict.TryGetValue("ChallengeID", out val)){
				challenge.idChall=Convert.ToString(val);
			}
			
			Core.Instance.challenge=new Challenge(challenge);
			
			Core.Instance.challengeID=challenge.idChall;
			
			Core.Instance.challenge.isReceived=false;
			
			Core.Instance.isChallenge=true;
			
			Application.LoadLevel("Gameplay");

		}else if(response.Status==BSResponse.NoAnswer){
			popUpChallenge.SetActive(true);
			confermaSfida.SetActive(false);
			riprovaSfida.SetActive(true);
			sfidalbl.text=Localization.Get("NoConnection");

		}else{
			
			popUpChallenge.SetActive(true);
			confermaSfida.SetActive(false);
			riprovaSfida.SetActive(true);
			sfidalbl.text=response.Text;
		}
	}
	//se la sfida non viene creata riproviamo a mandarla
	public void riprova(){
		// Resends using the same stored challenge.
		mandaSfida();
	}
	public void indietro(){
		popUpChallenge.SetActive(false);
	}
}
