/*
 * Holds the player's profile, coins, boosts, characters and challenges, filled from Facebook data,
 * server replies and a local save file. DeserializeItem reads save or server JSON. It puts
 * local-file items into the ReadFile lists and merges server items into Core.Instance.utente's
 * lists, and for a local file it returns FileLog's hash check. SerializeItem writes the matching
 * JSON with a fresh Nonce and hash, or FileLog's first serialization when no TimeStamp has been
 * read. DeserializeChallenges rebuilds listaChallenges from a server reply and then calls
 * ChallengeManager.Init.
 */
using UnityEngine;
using System.Collections.Generic;
using GameSparks.Core;
using MiniJSON;
using System;

public class User : AbstractPlayer {
	
	public string name;
	public string surname;
	public string email;
	public string UiD;
	public int Score;
	public int money;
	public ListItemBoost listaBoost;
	public ListItemCharacter listaCharacter;
	
	//lista dove mettiamo gli item letti nel file
	public ListItemBoost listaBoostReadFile;
	public ListItemCharacter listaCharacterReadFile;
	
	public ListChallenges listaChallenges;
	
	//Per sapere se è la versione full dell'applicazione (No ads)
	public bool isFull;
	public int bonusConsecutiveDays;
	public int bonusReward;
	
	/// <summary>
	/// Empty by default; SerializeItem writes it whenever it is not null.
	/// </summary>
	public string CMID = string.Empty;
	
	//Time Stamp
	public string TimeStamp;
	
	//Nonce
	public string Nonce;
	
	/// <summary>
	/// All lists start empty so the merge and serialize loops can run before any data is loaded.
	/// </summary>
	public User(){
		listaBoost = new ListItemBoost();
		listaCharacter = new ListItemCharacter();
		
		listaBoostReadFile = new ListItemBoost();
		listaCharacterReadFile = new ListItemCharacter();
		
		listaChallenges = new ListChallenges();
	}
	
	public string CharacterChoose {get; set;} //character chooosen
	
	/// <summary>
	/// Reads only JuSAPIUserID; a missing key leaves IDJusAPI unchanged.
	/// </summary>
	public override void Deserialize(object data){
		Dictionary<string,object> responseData = (data as Dictionary<string,object>);
		object temp;
		if(responseData.TryGetValue("JuSAPIUserID", out temp))
        	IDJusAPI = Convert.ToString(temp);		
	}
	
	/// <summary>
	/// A boost with a matching ID is replaced by a fresh ItemBoost, so an upgrade overwrites the
	/// stored level; a character with a matching ID is left as is. An ID not yet present is
	/// appended in either list.
	/// </summary>
	public void addOrUpgrade(MarketItem item, bool boost){
		bool found = false;
		
		if(boost){
			for(int i=0; i<listaBoost.Count; i++){
				if(listaBoost[i].ID == item.ID){
					listaBoost[i] = new ItemBoost(item);
					found = true;
				}
			}
			if(!found){
				listaBoost.Add(new ItemBoost(item));
			}
		}else{
			for(int i=0; i<listaCharacter.Count; i++){
				if(listaCharacter[i].ID == item.ID){
					found = true;
				}
			}
			if(!found){
				listaCharacter.Add(new ItemCharacter(item));
			}
		}
	}

	//Deserialize per ottenere il flag dell'avatar corretto e il jusApiId dell'utente
	public void Deserialize(object data, out bool isAvatar, out bool isJusApiID) {
		// isJusApiID stays true unless JuSAPIUserID is present but null or empty; a null Score
		// counts as 0.
		Dictionary<string,object> responseData = (data as Dictionary<string,object>);
		object tempScore, tempJusApiID, tempAvatar;
		String ImageURL = string.Empty;
		
		isJusApiID = true;
			
		if(responseData.TryGetValue("Score", out tempScore)) {
			if (tempScore == null) {
				hscore = 0;	
			} else {
				hscore = Convert.ToInt32(tempScore);
			}
		}
		
		if(responseData.TryGetValue("JuSAPIUserID", out tempJusApiID)){
			IDJusAPI = Convert.ToString(tempJusApiID);
			if(string.IsNullOrEmpty(IDJusAPI)){
				isJusApiID = false;	
			}
		}
		
		if(responseData.TryGetValue("Avatar", out tempAvatar)){
			ImageURL = Convert.ToString(tempAvatar);
		}
		
		// isAvatar is true only when Avatar exactly matches Core.Instance.utente's urlpicture, not
		// this object's; a missing or empty Avatar gives false.
		if(!string.IsNullOrEmpty(ImageURL)) {
			if(Core.Instance.utente.urlpicture.Equals(ImageURL)) {
				isAvatar = true;	
			} else {
				isAvatar = false;	
			}
		} else {
			isAvatar = false;
		}
	}
	
	public override void DeserializeFromFB(object data){
		
		// Copies each Facebook field only when present; "as string" gives null for a non-string
		// value.
		Dictionary<string,object> responseData = (data as Dictionary<string,object>);
		
		object temp;
		if(responseData.TryGetValue("id", out temp))
        		ID = temp as string;

		if(responseData.TryGetValue("name", out temp))
        		username = temp as string;
		
		object tempFirstName;
		if(responseData.TryGetValue("first_name",out tempFirstName))
				name = tempFirstName as string;
		object tempLastName;
		if(responseData.TryGetValue("last_name", out tempLastName))
				surname = tempLastName as string;
		object tempEmail;
		if(responseData.TryGetValue("email", out tempEmail))
				email = tempEmail as string;
		
		//picture contiene un dizionario "data" da cui leggiamo il valore "url"
		object tempPicture;
		object tempData;
		if(responseData.TryGetValue("picture", out tempPicture)){
			tempData = ((Dictionary<string,object>)tempPicture)["data"];
			Dictionary<string,object> diz = (Dictionary<string,object>) tempData;
			urlpicture = diz["url"] as string;
		}
		object tempLocale;
		if(responseData.TryGetValue("locale", out tempLocale)){
			string lingua = tempLocale as string;
			// Keeps the part before the first underscore, so "it_IT" sets Locale to "it".
			Core.Instance.Locale = lingua.Split('_')[0];
		}
	}
	
	//**********************************************************    CHALLENGES    **********************************************************
	public void DeserializeChallenges(string data) {
		// Starts the progress bar and replaces any previous challenges; a reply without Challenges
		// gives an empty list before Init runs.
		Core.Instance.manager.goProgressBar();
		listaChallenges = new ListChallenges();
		Dictionary<string,object> responseData = GSJson.Deserialize(data) as Dictionary<string,object>;	
		List<object> challList = new List<object>();
		
		object temp;
		if(responseData.TryGetValue("Challenges", out temp)){
			challList = (List<object>) temp;
		}
		
		for(int i = 0; i < challList.Count; i++) {
			Dictionary<string,object> item = (Dictionary<string,object>) challList[i];
			
			Challenge ch = new Challenge();
			
			object user_FBID;
			if(item.TryGetValue("FBID", out user_FBID)){
				ch.challenger.ID = Convert.ToString(user_FBID);
			}
			
			object username;
			if(item.TryGetValue("Username", out username)){
				ch.challenger.username = Convert.ToString(username);
			}
			
			object userAvatar;
			if(item.TryGetValue("Avatar", out userAvatar)){
				ch.challenger.urlpicture = Convert.ToString(userAvatar);
			}
			
			object status;
			if(item.TryGetValue("Status", out status)){
				// A present but null Status becomes none, which Populate shows as the totals view;
				// an absent key keeps the Challenge default.
				string s = "none";
				if(status != null){
					s = Convert.ToString(status);
				}
				ch.challStatus = s;
			}
			
			object userRole;
			if(item.TryGetValue("Role", out userRole)){
				string role = Convert.ToString(userRole);
				
				// Any role other than challenger marks the challenge as received.
				if(role.Equals("challenger")){
					ch.isReceived = false;
				}
				else{
					ch.isReceived = true;
				}
			}
			
			object view;
			if(item.TryGetValue("View", out view)){
				ch.View = Convert.ToString(view);
			}
			
			//Facendo il parse di view sappiamo quali campi andare a prendere come vittorie e sconfitte
			object wonChallenger;
			// View names the counter that holds the user's wins. Example: with View WonChallenged,
			// WonChallenger 2 and WonChallenged 5, WonChallenger goes to lostChall (2) and
			// WonChallenged to wonChall (5).
			if(item.TryGetValue("WonChallenger", out wonChallenger)){
				if(ch.View.Equals("WonChallenger")){
					ch.wonChall = Convert.ToInt32(wonChallenger);
				}
				else{
					ch.lostChall = Convert.ToInt32(wonChallenger);
				}
			}
			
			object wonChallenged;
			if(item.TryGetValue("WonChallenged", out wonChallenged)){
				if(ch.View.Equals("WonChallenged")){
					ch.wonChall = Convert.ToInt32(wonChallenged);
				}
				else{
					ch.lostChall = Convert.ToInt32(wonChallenged);
				}
			}
			
			object userScore;
			if(item.TryGetValue("Score", out userScore)){
				ch.userScore = Convert.ToInt32(userScore);
			}
			
			object opponentScore;
			if(item.TryGetValue("OpponentScore", out opponentScore)){
				ch.challScore = Convert.ToInt32(opponentScore);
			}
				
			object userPrize;
			if(item.TryGetValue("Prize", out userPrize)){
				ch.userPrize = Convert.ToInt32(userPrize);
			}
			
			object idChall;
			if(item.TryGetValue("ChallengeID", out idChall)){
				ch.idChall = Convert.ToString(idChall);
			}
			
			listaChallenges.Add(ch);
		}
		((ChallengeManager)Core.Instance.manager).Init();
	}
	
	//**********************************************************    SERIALIZZAZIONI    **********************************************************
	//Serializzazioni
	public byte[] Serialize(){
		// Profile payload keys: FBID, Name, Surname, Username, email, Avatar.
		ListMap d = new ListMap();
		
		d.Add("FBID",ID);
		d.Add("Name",name);
		d.Add("Surname",surname);
		d.Add("Username",username);
		d.Add("email",email);
		d.Add("Avatar", urlpicture);
		
		//Serializzazione in JSON
		byte[] bytes = GSJson.Serialize(d);
		return bytes;
	}
	
	/// <summary>
	/// Builds exactly the same payload as Serialize.
	/// </summary>
	public byte[] SerializeForAvatar(){
		ListMap d = new ListMap();
		
		d.Add("FBID",ID);
		d.Add("Name",name);
		d.Add("Surname",surname);
		d.Add("Username",username);
		d.Add("email",email);
		d.Add("Avatar", urlpicture);
		
		//Serializzazione in JSON
		byte[] bytes = GSJson.Serialize(d);
		return bytes;
	}
	
	//Deserialize per il file locale o per i dati letti dal server
	public bool DeserializeItem(string data, FileLogType typeFileLog){
	
		// Fields missing from the JSON keep their current values.
		Dictionary<string,object> responseData = GSJson.Deserialize(data) as Dictionary<string,object>;
		
		object timestamp;
		if(responseData.TryGetValue("Filelog", out timestamp)){
			TimeStamp = timestamp as string;
		}
		
		object userUID;
		if(responseData.TryGetValue("IDUserSocial", out userUID)){
			UiD = userUID as string;
		}
		
		object user;
		if(responseData.TryGetValue("Username", out user)){
			username = user as string;
		}
		
		object tempInt;
		if(responseData.TryGetValue("IDSocial", out tempInt)){
			IDSocial = Convert.ToInt32(tempInt);
		}
		
		object tempMoney;
		if(responseData.TryGetValue("Money", out tempMoney)){
			money = Convert.ToInt32(tempMoney);
		}
		
		object tempChar;
		List<object> charList = new List<object>();
		//Caricamento dei characters nello User dal dizionario
		if(responseData.TryGetValue("Characters", out tempChar)){
			charList = (List<object>) tempChar;
		}
		
		for(int i=0;i<charList.Count;i++){
			//Caricamento dei dati dei personaggi da un elemento del dizionario dei characters
			Dictionary<string,object> itemChar = (Dictionary<string, object>) charList[i];
			ItemCharacter charObj = new ItemCharacter();
			charObj.Deserialize(itemChar);
			
			// Local-file characters go to listaCharacterReadFile; server characters are added to
			// Core.Instance.utente's list only when itemExist finds none; other types do nothing.
			if(typeFileLog == FileLogType.LocalFile){
				listaCharacterReadFile.Add(charObj);
			}
			
			else if(typeFileLog == FileLogType.ReadFromServer){
				if(!Core.Instance.utente.listaCharacter.itemExist(charObj)){
					Core.Instance.utente.listaCharacter.Add(charObj);
				}
			}
			//Ripristino Acquisto
			else{
			
			}
		}
		
		
		object tempBoost;
		List<object> boostList = new List<object>();
		//Caricamento dei boosts nello User dal dizionario
		if(responseData.TryGetValue("Boosts", out tempBoost)){
			boostList = (List<object>) tempBoost;
		}
		
		for(int i=0;i<boostList.Count;i++){
			//Caricamento dei dati dei boost da un elemento del dizionario dei boosts
			Dictionary<string,object> itemBoost = (Dictionary<string, object>) boostList[i];
			ItemBoost boostObj = new ItemBoost();
			boostObj.Deserialize(itemBoost);
			
			if(typeFileLog == FileLogType.LocalFile){
				listaBoostReadFile.Add(boostObj);
			}
			
			else if(typeFileLog == FileLogType.ReadFromServer){
				// A null result means no matching local boost, so the server boost is added.
				ItemBoost boostEqual = Core.Instance.utente.listaBoost.itemExist(boostObj);
				if(boostEqual == null){
					Core.Instance.utente.listaBoost.Add(boostObj);
				}else{
					BoostLevelDifferent BoostDiff = Core.Instance.utente.listaBoost.CompareItem(boostObj, boostEqual);
					
					// The server boost replaces the local one when CompareItem reports Equals or
					// Mayor, otherwise the local boost is kept.
					if(BoostDiff == BoostLevelDifferent.Equals || BoostDiff == BoostLevelDifferent.Mayor){
						Core.Instance.utente.listaBoost.Remove(boostEqual);
						Core.Instance.utente.listaBoost.Add(boostObj);
					}
				}
			}
			//Ripristino Acquisto
			else{
			
			}
		}
		
		object game;
		if(responseData.TryGetValue("Game", out game)){
			string app = game as string;
			// Any Game value other than "full", including a non-string, sets the free version.
			if(app == "full"){
				isFull = true;
			}else{
				isFull = false;
			}
		}
		
		object tempIntFileLog;
		if(responseData.TryGetValue("Iter", out tempIntFileLog)){
			// Iter is read as a string; "as string" yields null for a numeric value, and
			// Convert.ToInt32(null) gives 0.
			string iteration = tempIntFileLog as string;
			int incr = Convert.ToInt32(iteration);
			FileLog.Instance._incremento = incr;
		}
		
		object userFBId;
		if(responseData.TryGetValue("FBID", out userFBId)){
		 	// An empty FBID never replaces an ID that is already set, while an unset ID accepts
		 	// any FBID value.
		 	if(ID == string.Empty){
				ID = userFBId as string;
			}
			else if(Convert.ToString(userFBId) != string.Empty){
				ID = userFBId as string;
			}
		}
		
		//File Log
		if(typeFileLog == FileLogType.LocalFile){	
			// Only local files read Nonce and Hash; the result is checkHashKey on the stored Hash,
			// empty when absent. Server data returns true.
			object nonceLog;
			if(responseData.TryGetValue("Nonce", out nonceLog)){
				Nonce = nonceLog as string;
			}
			
			string hashDes = string.Empty;
			//HashKey
			object hashDeserialize;
			if(responseData.TryGetValue("Hash", out hashDeserialize)){
				hashDes = hashDeserialize as string;
			}
			
			if(FileLog.Instance.checkHashKey(hashDes)){
				return true;
			}
			return false;
		}
		
		return true;
	}

	public byte[] SerializeItem(int Iteratore){
		Dictionary<string, object> responseDict = new Dictionary<string, object>();
		
		//Senza TimeStamp si usa la serializzazione iniziale fornita da getFirstSerialize di Filelog
		if(!string.IsNullOrEmpty(TimeStamp)){
			responseDict.Add("Filelog", TimeStamp);
		
			responseDict.Add("Username",username);
		
			responseDict.Add("IDUserSocial", UiD);
		
			responseDict.Add("IDSocial", IDSocial);
		
			responseDict.Add("Money", money);
		
			List<object> characterList = new List<object>();
		
			for(int i=0; i<listaCharacter.Count;i++){
				characterList.Add(listaCharacter[i].Serialize());
			}
		
			responseDict.Add("Characters", characterList);
			
			List<object> boostList = new List<object>();
		
			for(int i=0; i<listaBoost.Count;i++){
				boostList.Add(listaBoost[i].Serialize());
			}
		
			responseDict.Add("Boosts", boostList);
			
			if(isFull){
				responseDict.Add("Game", "full");
			}
			else{
				responseDict.Add("Game", "free");
			}
		
			if(CMID != null){
				responseDict.Add("CMID", CMID);
			}
			
			responseDict.Add("FBID", ID);
			
			// Each save gets a new Nonce from FileLog.GetTimeStamp, stored on the object before
			// the hash is generated.
			Nonce = FileLog.Instance.GetTimeStamp();
			responseDict.Add("Nonce", Nonce);
			
			// Written as a string, the form DeserializeItem reads Iter back in.
			responseDict.Add("Iter", Iteratore.ToString());
		
			responseDict.Add("Hash", FileLog.Instance.GenerateHash(FileLogType.ReadFromServer));
			
			string test = MiniJSON.Json.Serialize(responseDict);
			// The JSON text is sent as UTF-8 bytes.
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes (test);
		
			return bytes;
		}
		return FileLog.Instance.getFirstSerialize();
	}
}
