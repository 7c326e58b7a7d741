/*
 * Shows the ranking page and submits the score and any challenge result on arrival. OnAwake checks
 * the connection, and the callback picks one of two paths. The local path keeps a top-ten list in
 * PlayerPrefs keys Score0 to Score9 and shows it. The online path posts the user's score and
 * friends' id, fills ranks from the JSON reply, downloads missing avatars in a coroutine, and then
 * fills the rows. Both paths may send the save file captured in OnAwake. Dialog results come back
 * through closedialog, which can drop to the local path after logging out of Facebook.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;

/// <summary>
/// classe del manager del RankingManager.
/// </summary>
public class RankingManager : AbstractManager
{
	/// <summary>
	/// Counts dialog closes that fell back to the local ranking; once it is non-zero, SetRanking no
	/// longer resends the save file.
	/// </summary>
	private int tryConnection;
	/// <summary>
	/// Number of entries in the online reply that are not the user; caricaAvatar loads this many
	/// plus one.
	/// </summary>
	private int numberOfFriends;
	/// <summary>
	/// The b collider.
	/// </summary>
	public GameObject bCollider;
	/// <summary>
	/// The ranks.
	/// </summary>
	public List<Rank> ranks;
	
	/// <summary>
	/// The tegole.
	/// </summary>
	public UISprite tegole;
	public UIGrid griglia;
	public GameObject loading; 
	public GameObject scrollContainer;
	int avatarSize;
	int initialPosition;
	int finalPosition;
	/// <summary>
	/// Total entries read from the online reply, used to decide how many rows to populate.
	/// </summary>
	int n_friend=0;
	/// <summary>
	/// Set to 1 after the first feed post so CondiviRisultato posts at most once per scene.
	/// </summary>
	int conta=0;
	public GameObject PopupAmicoSuperato;
	public UITexture avatarMio;
	public UITexture avatarAvversario;
	Friend amicoSuperato;
	/// <summary>
	/// Save data captured in OnAwake only when coming from Gameplay, otherwise null.
	/// </summary>
	private byte[] filetosave;
	/// <summary>
	/// Set by FileisSendedOnlineRanking; while true the loading overlay is left for the save-file
	/// callbacks to hide.
	/// </summary>
	bool filelog;
	
	public override void Init()
	{
		
	}
	
	/// <summary>
	/// Saves the game file when coming from the gameplay, submits the score
	/// and checks the internet connection before showing the ranking.
	/// </summary>
	public override void OnAwake()
	{
		// The Save call must run before the connection check, because both ranking paths may send
		// filetosave later.
		generaFrasiCaricamento();
		if(Core.Instance.paginaCorrente==PageScene.Gameplay){
			filetosave = FileLog.Instance.Save();
		}
		Core.Instance.submitScore();
		if (Core.Instance.isChallenge) {
			sendChallengeResult();
		}
		// Both dialogs are routed to closedialog before any callback can open them.
		ExitPopUp dialog=(ExitPopUp)Dialog;
		dialog.setDelegate(closedialog);
		overwriteDialog.setDelegate(closedialog);

		HTTPRequest.Instance.CheckInternetConnection(CheckInternetCallBackOnAwake);

		
	}

	/// <summary>
	/// Posts the score under ChallengedScore if the user received the challenge, otherwise under
	/// ChallengerScore, next to the challenge id; the reply and error callbacks do nothing.
	/// </summary>
	public void sendChallengeResult()
	{
		string name=string.Empty;
		Challenge tmpChallenge=new Challenge(Core.Instance.challenge);
		if(tmpChallenge.isReceived){
			name="ChallengedScore";
		} else {
			name="ChallengerScore";
		}
		ListMap c = new ListMap ();
		c.Add ("ChallengeID", tmpChallenge.idChall);
		c.Add (name, Core.Instance.utente.Score);
		byte[] bytes = GSJson.Serialize (c);
		HTTPRequest.Instance.Send ("updateChallenge",MetodoHTTP.POST, bytes, null, resultSent, errorCallback,false);

	}
	private static void resultSent (BSResponse response)
	{
	}
	public void errorCallback (bool b)
	{
	}
	/// <summary>
	/// Logged-in users online get the friends ranking; everyone else gets the local one. When
	/// offline, a live Facebook session is logged out first.
	/// </summary>
	private void CheckInternetCallBackOnAwake(bool isInternet)
	{

		if(isInternet) {
			if(!SPFacebook.instance.IsLoggedIn) {
				setLocalScore();
			} else {
				tegole.spriteName="tegole-ranking-friends";
				setAvatarSize();
				setOnlineScore();
			}
		} else {
			if(SPFacebook.instance.IsLoggedIn) {
				SPFacebook.instance.Logout();

				Core.Instance.isFacebookLoad=false;
			}
			setLocalScore();
		}

	}
	/// <summary>
	/// Handles the server answer to a save-file upload: empty means no conflict, "TimeOut" means no
	/// connection, and any other text is the competing saved game shown in the overwrite dialog. On
	/// an empty answer the overlays are hidden here only when not logged in, because the online
	/// path hides them in SetRankingOnline.
	/// </summary>
	private void JusCallBack(string data) {
		goProgressBar();
		if(string.IsNullOrEmpty(data)) {
		if (!FB.IsLoggedIn) {
			if(!bCollider.Equals(null)){
				bCollider.SetActive(false);
			}
			if(!loading.Equals(null)){
				loading.SetActive(false);
			}
		}
	} else {
		bCollider.SetActive(false);
		loading.SetActive(false);
	
			if(data!="TimeOut") {
				bCollider.SetActive(true);
				// Depth 5 raises the blocking collider panel while a dialog is shown; closedialog
				// lowers it back to 2.
				bCollider.GetComponent<UIPanel>().depth=5;
				overwriteDialog.setActive(true,Localization.Get("TwoSavedGames"), data);
			
			} else {
				bCollider.SetActive(true);
				bCollider.GetComponent<UIPanel>().depth=5;
				Dialog.setActive(true,TypeExitPopUp.TimeOutJusApi,Localization.Get("NoConnection"), string.Empty);
			
			}
		}
	}
	/// <summary>
	/// NoInternetConnection and FileLogPopUp only restore input, after an optional overwrite
	/// upload. Every other type counts a retry, drops Facebook and shows the local ranking. In each
	/// branch the collider stays up at depth 2 while the overtaken-friend popup is open.
	/// </summary>
	private void closedialog(TypeExitPopUp type,bool isOverWrite){
		Time.timeScale = 1f;
		if (type==TypeExitPopUp.NoInternetConnection){

			if(PopupAmicoSuperato.activeInHierarchy==true){
				bCollider.GetComponent<UIPanel>().depth=2;
				Dialog.Bcollider.enabled=true;
			} else {
				bCollider.SetActive(false);
			}

		} else if (type== TypeExitPopUp.FileLogPopUp) {
			if (isOverWrite) {
				FileLog.Instance.SendData(FileLog.Instance.Save(), OverWrite,null);
			}
			if(PopupAmicoSuperato.activeInHierarchy==true){
				bCollider.GetComponent<UIPanel>().depth=2;
				Dialog.Bcollider.enabled=true;
			} else {
				bCollider.SetActive(false);
			}
		} else {
			tryConnection++;
			if(SPFacebook.instance.IsLoggedIn){
				Core.Instance.isFacebookLoad=false;
				SPFacebook.instance.Logout();
				tegole.spriteName="tegole-ranking";
			}
			setLocalScore();
			if (PopupAmicoSuperato.activeInHierarchy==true){
				bCollider.GetComponent<UIPanel>().depth=2;
				Dialog.Bcollider.enabled=true;
			} else {
				bCollider.SetActive(false);
			}
			
		}
		
	}
	/// <summary>
	/// After an overwrite upload, an empty answer triggers a second upload whose result goes to
	/// JusCallBack.
	/// </summary>
	private void OverWrite(string data) {
		if(string.IsNullOrEmpty(data)) {
			FileLog.Instance.SendData(FileLog.Instance.Save(), JusCallBack,null);
			
		} else if(data=="TimeOut") {
			Dialog.setActive(true,TypeExitPopUp.TimeOutJusApi,Localization.Get("NoConnection"), string.Empty);
			
		}
	}
	/// <summary>
	/// Sets the avatar dimension.
	/// </summary>
	private void setAvatarSize()
	{
		avatarSize = 200;
	}
	
	/// <summary>
	/// Sets the local ranking.
	/// </summary>
	private void setLocalScore()
	{
		// Score0 acts as the marker that the ten slots exist; on first use all are zeroed and the
		// current score goes in slot 0.
		if (PlayerPrefs.HasKey("Score0"))
		{
			// The Core flag allows only one insertion per game, so revisiting the page does not
			// add the same score again.
			if(Core.Instance.setLocalScore){
				
				Core.Instance.setLocalScore=false;
					
				int tmp=0;
				// Finds the first slot whose stored score is not above the current one. Example:
				// stored 50,40,30,0... and score 35 stops at tmp=2; slots 3 to 9 shift down one,
				// the last value drops off, and slot 2 becomes 35.
				while((Core.Instance.utente.Score < PlayerPrefs.GetInt("Score"+tmp))&& tmp<10    )
				{ 
					tmp++;
				}
				if(tmp!=10)
				{ 
					for(int z=9;z>tmp;z--)
					{ 
						PlayerPrefs.SetInt("Score"+z,PlayerPrefs.GetInt("Score"+(z-1)));
					}
					PlayerPrefs.SetInt("Score"+tmp,Core.Instance.utente.Score);
				}
			}
		}
		else
		{
			for(int i=0;i<10;i++)
			{ 
				Core.Instance.setLocalScore=false;
				PlayerPrefs.SetInt("Score"+i,0);
			}
			PlayerPrefs.SetInt("Score0",Core.Instance.utente.Score);
		}
		
		SetRanking();
		
		
	}


	private void SetRanking()
	{
		goProgressBar();
			
			// Slots are read by index, so ranks must hold no more rows than the ten stored keys to
			// show real scores.
			for(int i=0;i<ranks.Count;i++)
			{
				ranks[i].gameObject.SetActive(true);
			}
			
			for(int i=0;i<ranks.Count;i++)
			{
				ranks[i].score.text = ""+ PlayerPrefs.GetInt("Score"+i);
				ranks[i].score.gameObject.SetActive (true);
			}
			
			for(int i=0;i<ranks.Count;i++)
			{
				ranks[i].rank.text = ""+ (i+1);
				ranks[i].rank.gameObject.SetActive (true);		
			}
			
			// Upload the save file only on the first visit from Gameplay, not after a dialog
			// fallback.
			if(Core.Instance.paginaCorrente==PageScene.Gameplay && tryConnection==0){
				FileLog.Instance.SendData(filetosave, JusCallBack, FileisSendedRanking);
			}
			if(!filelog){	
				loading.SetActive(false);
				bCollider.SetActive(false);
			}
			
		griglia.Reposition();
	}
	/// <summary>
	/// If the upload did not start, no JusCallBack will come to hide the overlays, so they are
	/// hidden here.
	/// </summary>
	private void FileisSendedRanking(bool isSended){
		if(!isSended) {
			loading.SetActive(false);
			bCollider.SetActive(false);
		}
	}
	/// <summary>
	/// Sets the online ranking with FB friends info.
	/// </summary>
	private void setOnlineScore()
	{
		goProgressBar();
		ListMap c = new ListMap ();
		c.Add ("FBID", Core.Instance.utente.ID);
		c.Add("Score",Core.Instance.utente.Score);
		byte[] bytes = GSJson.Serialize (c);
		// The reply goes to SendDataCallback; the error callback is empty.
		HTTPRequest.Instance.Send("UserFriendsRanking",MetodoHTTP.POST, bytes, null, SendDataCallback,ErrorCallBack,false);
		
		
	}


	/// <summary>
	/// Sends the data callback.
	/// </summary>
	/// <param name="response">Response.</param>
	private void SendDataCallback(BSResponse response)
	{
		// Any answer but 200 (1000: none came) is treated as a timeout or no connection, not as a ranking.
		if(response.Status==200) {
			goProgressBar();

			DeserializeRanking(response.Text);
			if(Core.Instance.paginaCorrente==PageScene.Gameplay){
				FileLog.Instance.SendData(filetosave, JusCallBack, FileisSendedOnlineRanking);
			}


		} else {
			Dialog.setActive(true,TypeExitPopUp.TimeOutJusApi,Localization.Get("NoConnection"), string.Empty);
		}
	}
	private void FileisSendedOnlineRanking(bool isSended){
		filelog=isSended;
	}
	/// <summary>
	/// Error callback of online ranking HTTP request.
	/// </summary>
	/// <param name="b">Not used.</param>
	private void ErrorCallBack(bool b)
	{
	}
	
	/// <summary>
	/// Deserializes the json ranking.
	/// </summary>
	/// <param name="response">Response.</param>
	public void DeserializeRanking(string response)
		{
		goProgressBar();
			Dictionary<string, object> dict = GSJson.Deserialize(response) as Dictionary<string, object>;
			List<object> rankingList = new List<object>();
			
			object outRanking;
			if(dict.TryGetValue("Ranking", out outRanking))
			{
				rankingList = (List<object>)outRanking;
			}
			object outInitialPosition;
			if(dict.TryGetValue("InitialPosition", out outInitialPosition))
			{
				initialPosition = Convert.ToInt32(outInitialPosition);
			}
			object outFinalPosition;
			if(dict.TryGetValue("FinalPosition", out outFinalPosition))
			{
				finalPosition = Convert.ToInt32(outFinalPosition);
			}
			string fbid;
			for (int i = 0; i < rankingList.Count; i++) {
				n_friend++;
				Dictionary<string, object> score = (Dictionary<string, object>) rankingList[i];
				
				fbid=Convert.ToString(score["FBID"]);
			
				if(fbid.Equals(Core.Instance.utente.ID)) {
					ranks[i].player=Core.Instance.utente;
					ranks[i].isUser=true;
				} else {
					numberOfFriends++;
					ranks[i].player = Core.Instance.amici.getFriendByFBID(fbid);
					ranks[i].isUser=false;
				}
			

				ranks[i].player.position=Convert.ToInt32(score["Position"]);
				ranks[i].player.hscore=Convert.ToInt32(score["Score"]);
			}
		StartCoroutine(WaitingForAvatar());

		}

	/// <summary>
	/// Waits for Core.Instance.isAvatarLoading to become true before starting the downloads.
	/// </summary>
	private IEnumerator WaitingForAvatar(){
		while(!Core.Instance.isAvatarLoading){
			yield return null;
		}
	
		StartCoroutine(caricaAvatar());
	}
	/// <summary>
	/// Loads the avatar images from the list of rank player.
	/// </summary>
	private IEnumerator caricaAvatar(){
		if (Core.Instance.utente.picture == null)
		{
			WWW www=new WWW(Core.Instance.utente.urlpicture);
			yield return www;	
			Core.Instance.utente.picture = www.texture; 
			www.Dispose();
		}
	
		// Assumes the user and the friends occupy the first numberOfFriends+1 slots; only entries
		// with no picture yet are downloaded, one at a time.
		for(int i=0;i<(numberOfFriends+1);i++)
		{
			if(ranks[i].player.picture==null)
			{
				WWW www2=new WWW(ranks[i].player.urlpicture);
				yield return www2;	
				ranks[i].player.picture = www2.texture;
				www2.Dispose();
			}
		}
		Core.Instance.isAvatarLoading=true;
		goProgressBar();
		SetRankingOnline();
	}
	/// <summary>
	/// Sets the online ranking data.
	/// </summary>
	public void SetRankingOnline()
	{
		
		goProgressBar();
		
		// A smaller position number is a better rank, so initial greater than final means the user
		// moved up. Example: 3 to 1 shows the popup with the player at ranks[2].
		if(initialPosition>finalPosition) {
			avatarMio.material = new Material (Shader.Find("Unlit/Transparent Colored"));
			avatarMio.mainTexture=Core.Instance.utente.picture;
			avatarMio.width=avatarSize;
			avatarMio.height=avatarSize;
			amicoSuperato=ranks[(finalPosition+1)].player as Friend;
			avatarAvversario.material= new Material (Shader.Find("Unlit/Transparent Colored"));
			avatarAvversario.mainTexture=amicoSuperato.picture;
			avatarAvversario.width=avatarSize;
			avatarAvversario.height=avatarSize;
			PopupAmicoSuperato.SetActive(true);
			bCollider.gameObject.SetActive(true);
			if(Core.Instance.AudioSet)
				AudioManager.Instance.PlayAudio(7,false, ClipType.Background, 0f);
		} 
		// Up to four rows fit without scrolling, so the scroll container is hidden.
		if(n_friend<=4) {
			scrollContainer.SetActive(false);
		}
		
		for(int i=0;i<n_friend;i++)
		{
		
			ranks[i].Populate(avatarSize);
		
		}

		
		griglia.Reposition();
		
		bCollider.SetActive(false);
		loading.SetActive(false);
		if(!filelog){
			bCollider.SetActive(false);
			loading.SetActive(false);
		}
	}
	
	/// <summary>
	/// Gets the FBID by position by scanning through all rank player list.
	/// </summary>
	private string getFBIDbyPosition(int pos)
	{
		
		
		for(int i=0;i<ranks.Count;i++)
		{
			if(ranks[i].player.position == pos)
			{
				return ranks[i].player.ID;
			}
		}
		return null;
	}

	/// <summary>
	/// Posts once to the overtaken friend's feed, keeping the collider up until the response
	/// callback hides it and the popup.
	/// </summary>
	public void CondiviRisultato(){
		if(FB.IsLoggedIn && conta==0) {
			bCollider.SetActive(true);
			FacebookDelegate callback=ResponseCondividiRisultato;
			FB.Feed(toId: amicoSuperato.ID,
			        link: "http://game-api.example/user/fb",
			        linkName: "I Beat YOU, this is My Score:  "+Core.Instance.utente.Score.ToString(),
				linkCaption: "Play with Jumping Sushi, Download the App: ",
				linkDescription: string.Empty,
				picture: "http://game-api.example/images/img-condivisione.png",
				mediaSource: string.Empty,
				actionName: string.Empty,
				actionLink: string.Empty,
				reference: string.Empty,
				properties: null,
				callback: callback);

			conta=1;

		
		}
	}
	public void ResponseCondividiRisultato(FBResult response){
		bCollider.SetActive(false);
		PopupAmicoSuperato.SetActive(false);
	}
	/// <summary>
	/// Esc button & iphone back button.
	/// </summary>
	public void EscButton()
	{
		PageScene pagina = Core.Instance.paginaCorrente;
		if(!PopupAmicoSuperato.activeInHierarchy) {
			if(Core.Instance.isChallenge){
				if(pagina== PageScene.Gameplay || pagina == PageScene.GameOver){
					Application.LoadLevel(PageScene.GameOver.ToString());
				} else {
					Application.LoadLevel(PageScene.Challenge.ToString());
				}
			} else {
				if(pagina== PageScene.Gameplay) {
					Application.LoadLevel(PageScene.GameOver.ToString());
				} else {
					Application.LoadLevel(Core.Instance.paginaCorrente.ToString());
				}
			}
		} else {
			PopupAmicoSuperato.SetActive(false);
			bCollider.SetActive(false);
		}
	}
	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			EscButton();
		}
	}


	/// <summary>
	/// Initializes the social ranking.
	/// </summary>
	public void setSocialRanking()
	{
		HTTPRequest.Instance.CheckInternetConnection(CheckInternetCallBackSocialRanking);
	}
	/// <summary>
	/// Opens the platform leaderboard only when online; offline it does nothing.
	/// </summary>
	private static void CheckInternetCallBackSocialRanking(bool isInternet)
	{
		if (isInternet) {
			Core.Instance.showLeaderboard();
		}
	}
}
