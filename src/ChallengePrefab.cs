/*
 * Drives one challenge entry in a list. Populate copies the given Challenge, shortens the opponent
 * name, shows one status panel through a set*Challenge method and loads the opponent picture,
 * downloading it by URL when none is cached. Each action button (accept, refuse, start, collect
 * prize, send score) shows the ChallengeManager loading popup and posts a ChallengeID plus one
 * field to the updateChallenge endpoint. The matching callback hides the popup. On status 200 it
 * updates the challenge or switches panel, and on any other status it shows the reply text as a
 * localization key. sendScore reads Core.Instance.challenge instead of this entry's field, so it
 * uses whichever challenge was last stored there, for example by startRace or createRace.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Core;
using MiniJSON;

public class ChallengePrefab: AbstractPrefab {
	public UILabel username;
	public UITexture userPicture;
	/// <summary>
	/// Set by Populate to a new Challenge built from the argument; every handler below reads this
	/// field, so Populate must run before any button is used.
	/// </summary>
	Challenge challenge;
	
	/// <summary>
	/// Totals panel, showing the won and lost counts.
	/// </summary>
	public GameObject storico;
	public UILabel sFriendLabel;
	public UILabel sYourLabel;
	
	/// <summary>
	/// Result panel for a done challenge; riscatta, eliminaSfida and condividi are its buttons,
	/// switched by setDoneChallenge according to the outcome.
	/// </summary>
	public GameObject terminata;
	public GameObject riscatta;
	public GameObject eliminaSfida;
	public GameObject condividi;
	public UILabel tFriendLabel;
	public UILabel tYourLabel;
	public UILabel tChallStatus;
	
	/// <summary>
	/// Panel shown for a pending challenge the user received.
	/// </summary>
	public GameObject ricevuta;
	public UILabel rChallStatus;
	
	/// <summary>
	/// Panel shown once a received challenge has been accepted.
	/// </summary>
	public GameObject corri;
	public UILabel cChallStatus;
	
	/// <summary>
	/// Waiting panel shared by sent pending, ongoing and rewarded states; each of those methods
	/// rewrites its labels.
	/// </summary>
	public GameObject pending;
	public UILabel pChallStatus;
	public UILabel pYourLabel;

	/// <summary>
	/// Empty here; setup happens in Populate, which is a coroutine and has to be run through
	/// StartCoroutine.
	/// </summary>
	public override void Instantiate () {

	}
	
	public IEnumerator Populate(Challenge c){ 
		challenge = new Challenge(c);
		if(challenge.challenger.username != null){
			// A null separator array splits on any whitespace and RemoveEmptyEntries drops runs of
			// blanks; two or more words shorten to first word plus initial, so "Alpha Beta Gamma"
			// shows "Alpha B." and a single word shows unchanged.
			string[] words = challenge.challenger.username.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
			string uname = string.Empty;
			if(words.Length > 1){
				uname = words[0] + " " + words[1].Substring(0,1) + ".";
			}else{
				uname = words[0];
			}
			username.text = uname;
		}
		
		// Empty, none or closed show totals; pending shows the accept panel if received, else
		// waiting; ongoing, or accepted on a sent challenge, shows opponent's turn; accepted on a
		// received one shows the run panel; done shows the result panel until the prize is
		// collected, then the wait panel. Any other value calls no set method.
		string status = challenge.challStatus;
		if(status.Equals(string.Empty) || status.Equals("none") || status.Equals("closed")){
			setDefaultChallenge();
		}else if(status.Equals("pending")){
			if(challenge.isReceived){
				setAcceptChallenge();
			}else{
				setPendingChallenge();
			}
		}else if(status.Equals("ongoing")){
			setOngoingChallenge();
		}else if(status.Equals("accepted")){
			if(challenge.isReceived){
				setAcceptedChallenge();
			}else{
				setOngoingChallenge();
			}
		}else if(status.Equals("done")){
			if(challenge.prizeCollected){
				setRewardedChallenge();
			}else{
				setDoneChallenge();
			}
		}
		
		// Fetches only when no picture is cached; an empty URL uses the bundled ProvaFB material's
		// texture and caches it on the challenger.
		if(challenge.challenger.picture == null){
			if(challenge.challenger.urlpicture != string.Empty){
				// Waits for the download; loadPictureFriends leaves either the downloaded texture
				// or the fallback in challenger.picture for the lines below to apply.
				yield return StartCoroutine(loadPictureFriends());
			} else {
				Material prova = (Material) Resources.Load("ProvaFB");
				userPicture.mainTexture = prova.mainTexture;
				challenge.challenger.picture = (Texture2D)  prova.mainTexture;
			}
			
			// Applies the cached texture to both the widget and its material, which covers the
			// download-failure path where loadPictureFriends does not touch the widget.
			Material image = userPicture.material;
			Texture picture = challenge.challenger.picture;
			userPicture.mainTexture = picture;
			image.mainTexture = picture;

		}else{
			Material image = userPicture.material; 
			Texture picture = challenge.challenger.picture;
			userPicture.mainTexture = picture;
			image.mainTexture = picture;
		}
		yield return null;
	}
	
	/// <summary>
	/// On error it stores the ProvaFB texture only if nothing is cached yet; on success it
	/// overwrites the cache and updates the widget and material itself.
	/// </summary>
	IEnumerator loadPictureFriends(){
		WWW www = new WWW(challenge.challenger.urlpicture);
		yield return www;

        if (!string.IsNullOrEmpty(www.error)) {
			Material prova = (Material) Resources.Load("ProvaFB");
			if(challenge.challenger.picture == null){
				challenge.challenger.picture = (Texture2D)  prova.mainTexture;
			}
        } else {
			challenge.challenger.picture = www.texture;
			Material image = userPicture.material; 
			Texture picture = challenge.challenger.picture;
			userPicture.mainTexture = picture;
			image.mainTexture = picture;
		}
	}
	
	/// <summary>
	/// The won count goes under the user's label and the lost count under the friend's.
	/// </summary>
	private void setDefaultChallenge(){
		clearTab();
		sYourLabel.text = challenge.wonChall.ToString();
		sFriendLabel.text = challenge.lostChall.ToString();
		storico.SetActive(true);
	}
	
	/// <summary>
	/// Sent challenge the opponent has yet to accept.
	/// </summary>
	private void setPendingChallenge(){
		clearTab();
		pending.SetActive(true);
		pYourLabel.text = challenge.challenger.username + " " + Localization.Get("HasToAccept");
	}
	
	private void setAcceptChallenge(){
		clearTab();
		ricevuta.SetActive(true);
	}
	
	private void setAcceptedChallenge(){
		clearTab();
		corri.SetActive(true);
	}
	
	/// <summary>
	/// Used for ongoing challenges and for accepted ones the user sent; shows the user's own score
	/// while the opponent plays.
	/// </summary>
	private void setOngoingChallenge(){
		clearTab();
		pending.SetActive(true);
		pChallStatus.text = Localization.Get("OpponentsTurn");
		pYourLabel.text = Localization.Get("YourScore") + ": " + challenge.userScore.ToString();
	}
	
	/// <summary>
	/// Shown after the user has collected the prize and the status is neither none nor closed.
	/// </summary>
	private void setRewardedChallenge(){
		clearTab();
		pending.SetActive(true);
		pChallStatus.text = Localization.Get("Wait");
		pYourLabel.text = Localization.Get("OpponentHasToBeRewarded");
	}
	
	private void setDoneChallenge(){
		clearTab();
		condividi.SetActive(false);
		terminata.SetActive(true);
		
		string status = string.Empty;
		
		// A score equal to or above the opponent's shows the collect button; only a strict win
		// also enables sharing. Example: 120 vs 120 gives Draw and collect only, 130 vs 120 gives
		// Victory with collect and share, 100 vs 120 gives Defeat and the delete button.
		bool victory = challenge.userScore >= challenge.challScore;
		if(victory){
			riscatta.SetActive(true);
			status = (challenge.userScore > challenge.challScore) ? Localization.Get("Victory") : Localization.Get("Draw");
		}else{
			eliminaSfida.SetActive(true);
			status = Localization.Get("Defeat");
		}
		
		if(challenge.userScore > challenge.challScore){
			condividi.SetActive(true);
		}
		tChallStatus.text = status;
		tYourLabel.text = challenge.userScore.ToString();
		tFriendLabel.text = challenge.challScore.ToString();
	}
	
	/// <summary>
	/// Hides the storico, terminata, corri and ricevuta panels; each set method calls this first
	/// and then activates its own panel.
	/// </summary>
	public void clearTab(){
		storico.SetActive(false);
		terminata.SetActive(false);
		corri.SetActive(false);
		ricevuta.SetActive(false);
	}
	
	/// <summary>
	/// Stores a new Challenge built from this entry's challenge as the app-wide current one, then
	/// asks ChallengeManager to open its popup.
	/// </summary>
	public void createRace(){
		Core.Instance.challenge = new Challenge(challenge);
		((ChallengeManager)Core.Instance.manager).showPopup();
	}
	
	/// <summary>
	/// Sends {ChallengeID, Status: accepted}; challAccepted handles the reply, and the
	/// errorCallback passed with it has an empty body.
	/// </summary>
	public void acceptRace(){
		((ChallengeManager) Core.Instance.manager).setLoadingPopUp(true);
		ListMap d = new ListMap();
		d.Add("ChallengeID", challenge.idChall);
		d.Add("Status", "accepted");
		byte[] bytes = GSJson.Serialize(d);
		HTTPRequest.Instance.Send("updateChallenge", MetodoHTTP.POST, bytes, null, challAccepted, errorCallback, false);
	}
	
	/// <summary>
	/// A 200 reply switches straight to the run panel without reading the body.
	/// </summary>
	void challAccepted(BSResponse response){
		((ChallengeManager) Core.Instance.manager).setLoadingPopUp(false);
		if(response.Status == 200) {
			setAcceptedChallenge();
		}else{
			gestioneErrore(response.Text);
		}
	}
	
	/// <summary>
	/// Same request shape as acceptRace with Status refused.
	/// </summary>
	public void refuseRace(){
		((ChallengeManager) Core.Instance.manager).setLoadingPopUp(true);
		ListMap d = new ListMap();
		d.Add("ChallengeID", challenge.idChall);
		d.Add("Status", "refused");
		byte[] bytes = GSJson.Serialize(d);
		HTTPRequest.Instance.Send("updateChallenge", MetodoHTTP.POST, bytes, null, challRefused, errorCallback, false);
	}
	
	/// <summary>
	/// On success the entry is hidden and the manager repositions its grid to close the gap.
	/// </summary>
	void challRefused(BSResponse response){
		((ChallengeManager) Core.Instance.manager).setLoadingPopUp(false);
		if(response.Status == 200) {
			gameObject.SetActive(false);
			((ChallengeManager) Core.Instance.manager).repositionGrid();
		}else{
			gestioneErrore(response.Text);
		}
	}
	
	/// <summary>
	/// Unlike createRace, this shares this entry's own challenge object with Core, and it sets the
	/// ID and isChallenge flag before the request, so they are already set when the reply arrives,
	/// whatever its status.
	/// </summary>
	public void startRace(){
		((ChallengeManager) Core.Instance.manager).setLoadingPopUp(true);
		Core.Instance.challenge = challenge;
		Core.Instance.challengeID = challenge.idChall;
		Core.Instance.isChallenge = true;
		ListMap d = new ListMap();
		d.Add("ChallengeID", challenge.idChall);
		d.Add("Status", "ongoing");
		byte[] bytes = GSJson.Serialize(d);
		HTTPRequest.Instance.Send("updateChallenge", MetodoHTTP.POST, bytes, null, raceStarted, errorCallback, false);
	}
	
	/// <summary>
	/// A 200 reply loads the Gameplay scene; the popup is hidden on both branches.
	/// </summary>
	void raceStarted(BSResponse response){
		if(response.Status == 200) {
			((ChallengeManager) Core.Instance.manager).setLoadingPopUp(false);
			Dictionary<string,object> json = GSJson.Deserialize(response.Text) as Dictionary<string,object>;
			Application.LoadLevel("Gameplay");
		}else{
			((ChallengeManager) Core.Instance.manager).setLoadingPopUp(false);
			gestioneErrore(response.Text);
		}
			
	}
	
	void errorCallback(bool b){
	}
	
	/// <summary>
	/// The user's ID goes under IDChallenged when the challenge was received and under IDChallenger
	/// when the user sent it.
	/// </summary>
	public void sendScore(){
		((ChallengeManager) Core.Instance.manager).setLoadingPopUp(true);
		ListMap d = new ListMap();
		d.Add("ChallengeID", Core.Instance.challenge.idChall);
		//In base al ruolo dell'utente si invia il suo ID come sfidato o sfidante
		d.Add(Core.Instance.challenge.isReceived ? "IDChallenged" : "IDChallenger" , Core.Instance.utente.ID);
		byte[] bytes = GSJson.Serialize(d);
		HTTPRequest.Instance.Send("updateChallenge", MetodoHTTP.POST, bytes, null, scoreSent, errorCallback, false);
	}
	
	void scoreSent(BSResponse response){
		if (response.Status == 200) {
			Dictionary<string,object> json = MiniJSON.Json.Deserialize(response.Text) as Dictionary<string,object>;
			
			//ChallengeStatus and userScore
			object idChallenge;
			// ChallengeID and Status are optional in the reply; an absent key leaves the stored
			// value unchanged.
			if(json.TryGetValue("ChallengeID", out idChallenge)){
				Core.Instance.challenge.idChall = Convert.ToString(idChallenge);
			}
			
			object challStatus;
			if(json.TryGetValue("Status", out challStatus)){
				Core.Instance.challenge.challStatus = Convert.ToString(challStatus);
			}
			
			string status = Core.Instance.challenge.challStatus;
			// Only a done status carries the opponent's score, read from the other role's key: a
			// sent challenge takes Score_challenged and a received one takes Score_challenger.
			if(status.Equals("done")){
				if(!Core.Instance.challenge.isReceived){
					object challengedScore;
					if(json.TryGetValue("Score_challenged", out challengedScore)){
						Core.Instance.challenge.challScore = Convert.ToInt32(challengedScore);
					}
				}else{
					object challengerScore;
					if(json.TryGetValue("Score_challenger", out challengerScore)){
						Core.Instance.challenge.challScore = Convert.ToInt32(challengerScore);
					}
				}
			}
			
			
		}
		else{
			gestioneErrore(response.Text);
		}	
		((ChallengeManager) Core.Instance.manager).setLoadingPopUp(false);
	}
	
	//Riscatta il premio della sfida
	public void riscattaPremio(){
		((ChallengeManager) Core.Instance.manager).setLoadingPopUp(true);
		// Marks the prize collected under the user's own role: ChallengedCollected when received,
		// ChallengerCollected when sent.
		ListMap d = new ListMap();
		d.Add("ChallengeID", challenge.idChall);
		string key = challenge.isReceived ? "ChallengedCollected" : "ChallengerCollected";
		d.Add(key, true);
		byte[] bytes = GSJson.Serialize(d);
		HTTPRequest.Instance.Send("updateChallenge", MetodoHTTP.POST, bytes, null, rewardCollected, errorCallback, false);
	}
	
	void rewardCollected(BSResponse response){
		if (response.Status == 200) {
			Dictionary<string,object> json = GSJson.Deserialize(response.Text) as Dictionary<string,object>;
			// Credits userPrize to the local balance and saves through FileLog before the reply
			// fields are read.
			Core.Instance.utente.money += challenge.userPrize;
			FileLog.Instance.Save();
			
			//ChallengeStatus
			object idChallenge;
			if(json.TryGetValue("ChallengeID", out idChallenge)){
				challenge.idChall = Convert.ToString(idChallenge);
			}
			object challStatus;
			if(json.TryGetValue("Status", out challStatus)){
				challenge.challStatus = Convert.ToString(challStatus);
			}
			
			//aggioniamo statistiche
			if(challenge.userScore > challenge.challScore){
				// Totals move only on strict results, so a draw changes neither. Example: 130 vs
				// 120 adds one win.
				challenge.wonChall ++;
			}else if (challenge.userScore < challenge.challScore) {
				challenge.lostChall ++;
			}
			
			// A none or closed status returns the entry to the totals view with the counts just
			// updated; any other status shows the wait panel.
			if(challenge.challStatus.Equals("none") || challenge.challStatus.Equals("closed")){
				clearTab();
				setDefaultChallenge();
			}else{
				setRewardedChallenge();
			}
		}
		else{
			gestioneErrore(response.Text);
		}
		((ChallengeManager) Core.Instance.manager).setLoadingPopUp(false);
	}
	
	/// <summary>
	/// Does nothing unless Facebook is logged in; the post goes to the opponent's ID with the
	/// localized ChallWon line, then each name followed by its score.
	/// </summary>
	public void shareResult(){
		if(FB.IsLoggedIn){
			string textToPost = Localization.Get("ChallWon") +"\n" + Core.Instance.utente.name + ": " + challenge.userScore + "\n" + challenge.challenger.username + ": " + challenge.challScore;
			Facebook.FacebookDelegate del = ResponseCondividiRisultato;
			FB.Feed(challenge.challenger.ID, "http://game-api.example/user/fb", textToPost, "Play with Jumping Sushi, Download the App: ", string.Empty, "http://game-api.example/images/img-condivisione.png",string.Empty ,string.Empty, string.Empty, string.Empty, null, del);
		}	
	}
	
	/// <summary>
	/// Any feed reply, successful or not, hides the share button.
	/// </summary>
	public void ResponseCondividiRisultato(FBResult response){
		condividi.SetActive(false);
	}
	
	/// <summary>
	/// Opens the manager dialog with the NoConnection message and the TimeOutJusApi exit type.
	/// </summary>
	private void gestioneTimeout(){		
		Core.Instance.manager.Dialog.setActive(true, TypeExitPopUp.TimeOutJusApi, Localization.Get("NoConnection"), string.Empty);
	}
	
	/// <summary>
	/// The server text is used as a localization key; empty text falls back to NoConnection.
	/// </summary>
	private void gestioneErrore(string s){
		Core.Instance.manager.marketDialog.setOkMessage(Localization.Get(s == string.Empty ? "NoConnection" : s));
	}
}
