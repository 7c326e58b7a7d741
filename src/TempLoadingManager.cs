/*
 * Public entry points (initLoading, versionCallBack, login, checkFB, OverWrite) are called from
 * outside this class. Each private callback answers one request and starts the next: profile
 * fetch, server user lookup, registration or avatar update, friend upload, daily bonus.
 * goProgressBar advances the loading bar at several of these steps. Dialog answers return through
 * CancelDialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Drives the startup chain: version check, social login, save sync, friend upload, daily bonus,
/// then the "Start" scene. Every failure branch also ends in startGame or the time-out dialog.
/// </summary>
public class TempLoadingManager : AbstractManager {
	/// <summary>
	/// versionCallBack requires the server's "Version" value to equal androidVersion.
	/// </summary>
	public const String androidVersion = "1.0.9";
	public const String iOSVersion = "1.0.9";


	public override void Init () {

	}

	public override void OnAwake() {
		// Registers as Core's manager so other code can reach it by casting; both dialogs answer
		// through CancelDialog.
		Core.Instance.manager = this;
		((ExitPopUp)this.Dialog).setDelegate(this.CancelDialog);
		this.overwriteDialog.setDelegate(this.CancelDialog);

		this.generaFrasiCaricamento();
	}

	public void initLoading(bool isConnected )
	{
		// Without a connection, social login is switched off and the Start scene loads at once.
		if(isConnected)
		{
			Core.Instance.isConnected = true;
			HTTPRequest.Instance.Send("androidVersion",MetodoHTTP.GET,null,string.Empty,versionCallBack,ErrorCallBack,false);
		}
		else
		{
			Core.Instance.isFacebookLoad = false;
			Core.Instance.isSocialMobile = false;
			this.startGame();
		}
	}

	public void versionCallBack( BSResponse response ){
		this.goProgressBar();
		// A reply without "Version" leaves the empty string, which never equals the constant, so
		// it shows the new-version popup. A reply that is not a JSON object (an error page, no
		// answer) starts the game offline, as when the server cannot be reached.
		Dictionary<string,object> result = GSJson.Deserialize(response.Text) as Dictionary<string,object>;
		if(result == null)
		{
			Core.Instance.isConnected = false;
			this.initLoading(false);
			return;
		}
		object value;
		string version = String.Empty;
		if (result.TryGetValue ("Version", out value)) {
			version = Convert.ToString(value);
		}
		if(version.Equals(androidVersion))
		{
			// A matching version hands control to Core.initSocial, which continues the chain
			// outside this class.
			Core.Instance.initSocial();
		}
		else
		{
			Core.Instance.showNewVersionPopup();
		}
	}

	public void checkPushNotifications(){
		Core.Instance.setPushNotifications();
	}


	public void login(){
		this.goProgressBar();
		// Writes the default "False" only when the key is absent, so a stored value survives.
		if(!PlayerPrefs.HasKey("CollectedBonus"))
			PlayerPrefs.SetString("CollectedBonus","False");
		if(!Core.Instance.isSocialMobile)
		{
			Core.Instance.initSocial();
		}
		else{
			manageFileLog();
		}
	}

	public void manageFileLog()
	{
		// Reads the existing save log or creates one. addCannon runs before Save, so the uploaded
		// data includes the cannon boost.
		Boolean isExist = FileLog.Instance.FileExist();
		if(isExist)
			FileLog.Instance.ReadFile();
		else
			FileLog.Instance.CreateFile();
		this.addCannon();
		FileLog.Instance.SendData(FileLog.Instance.Save(),this.FileLogCallBack,null);
	}

	private void FileLogCallBack( string data ) {

		// An empty reply means there is no conflicting save, and loading continues with the
		// preferences. "TimeOut" shows the no-connection dialog. Any other text is treated as the
		// server's save and offered in the overwrite dialog.
		if(!String.IsNullOrEmpty(data)){
			if(data != "TimeOut"){
				this.overwriteDialog.setActive(true,Localization.Get("TwoSavedGames"),data);
			}
			else{
				this.Dialog.setActive(true,TypeExitPopUp.TimeOutJusApi,Localization.Get("NoConnection"),String.Empty);
			}

		}
		else{
			this.checkPreferences();
		}
	}

	private void filelogSendinCheckFriend(Boolean isSended){
		// Loads the Start scene only when the send reports failure.
		if(!isSended)
			Application.LoadLevel("Start");
	}

	public void checkPreferences()
	{
		Core.Instance.readPreferencesFile();
	}

	public void checkFB()
	{
		this.goProgressBar();
		// A stored "FB" of "false" skips social login and goes straight to the daily bonus; a
		// missing key or any other value attempts login.
		if(PlayerPrefs.HasKey("FB"))
		{
			if(PlayerPrefs.GetString("FB").Equals("false"))
			{
				Core.Instance.isFacebookLoad = false;
				this.checkBonusGiornaliero();
			}
			else
			{
				this.FBLogin();
			}
		}
		else
		{
			this.FBLogin();
		}

	}

	private void checkBonusGiornaliero()
	{
		// Without a social user id no bonus is requested and the game starts.
		if(Core.Instance.utente.UiD != null)
		{
			DateTime unixDate = new DateTime(1970,1,1);
			// Seconds since 1970 are taken from UTC. Convert.ToInt32 overflows once the count
			// passes int.MaxValue.
			TimeSpan elapsed = DateTime.UtcNow - unixDate;
			int sec = Convert.ToInt32(elapsed.TotalSeconds);
			// The query carries the current seconds and both social identifiers of the user.
			String parametri = "?Timestamp=" + sec + "&IDSocial=" + Core.Instance.utente.IDSocial + "&IDUserSocial=" + Core.Instance.utente.UiD;
			HTTPRequest.Instance.Send("entry",MetodoHTTP.GET,null,parametri,BonusCallback,ErrorCallBack,false);
		}
		else{
			this.startGame();
		}

	}

	private void BonusCallback( BSResponse response ){
		this.goProgressBar();
		// On 200 the bonus is parsed. On NoAnswer, BonusCollected is reset to "False" and the
		// no-connection dialog opens. Any other status starts the game without bonus data.
		if(response.Status == 200)
		{
			DeserializeBonus(response.Text);
		}
		else if(response.Status == BSResponse.NoAnswer)
		{
			PlayerPrefs.SetString("BonusCollected","False");
			this.Dialog.setActive(true,TypeExitPopUp.TimeOutJusApi,Localization.Get("NoConnection"),String.Empty);
		}
		else
		{
			this.startGame();
		}
	}

	private void DeserializeBonus (String data){
		Dictionary<string,object> result = GSJson.Deserialize(data) as Dictionary<string,object>;

		object entries;
		// Each key that is missing leaves the user's earlier value; the game starts once all three
		// keys are checked.
		if (result.TryGetValue ("Entries", out entries)) {
			Core.Instance.utente.bonusConsecutiveDays = Convert.ToInt32(entries);
		}

		object reward;
		if (result.TryGetValue ("Reward", out reward)) {
			Core.Instance.utente.bonusReward = Convert.ToInt32(reward);
		}

		object collected;
		if (result.TryGetValue ("Collected", out collected)) {
			PlayerPrefs.SetString("BonusCollected",Convert.ToString(collected));
		}
		this.startGame();
	}

	public void FBLogin(){
		// FBInitiated removes this handler when it runs, so each FBLogin call gets one callback.
		SA_Singleton<SPFacebook>.instance.OnInitCompleteAction += FBInitiated;
		SA_Singleton<SPFacebook>.instance.Init();
	}

	public void FBInitiated() {
		SA_Singleton<SPFacebook>.instance.OnInitCompleteAction -= FBInitiated;
		// When a session already exists, the profile and friends (with their installed flag,
		// needed by DeserializeFromFB) are fetched. Otherwise a login with these permissions is
		// requested and its result goes to APICallBack.
		if(SA_Singleton<SPFacebook>.instance.IsLoggedIn)
		{
			Core.Instance.isFacebookLoad = true;
			SA_Singleton<SPFacebook>.instance.API("/me?fields=id,name,email,first_name,last_name,friends.fields(installed,id,name,picture),currency,picture,locale", Facebook.HttpMethod.GET, LogCallback);
		}
		else
		{

			SA_Singleton<SPFacebook>.instance.OnAuthCompleteAction = APICallBack;
			SA_Singleton<SPFacebook>.instance.Login("email,publish_actions,user_birthday,user_friends");
		}
	}

	private void APICallBack(FBResult result) {

		SA_Singleton<SPFacebook>.instance.OnAuthCompleteAction -= APICallBack;
		if(SA_Singleton<SPFacebook>.instance.IsLoggedIn)
		{
			Core.Instance.isFacebookLoad = true;
			SA_Singleton<SPFacebook>.instance.API("/me?fields=id,name,email,first_name,last_name,friends.fields(installed,id,name,picture),currency,picture,locale", Facebook.HttpMethod.GET, LogCallback);
		}
		else
		{
			// A declined login stores "FB" = "false" so later launches skip login through checkFB,
			// saves preferences and continues to the bonus.
			Core.Instance.isFacebookLoad = false;
			PlayerPrefs.SetString("FB","false");
			Core.Instance.updatePreferencesFile();
			this.checkBonusGiornaliero();
		}
	}

	private void LogCallback( FBResult result ){
		// The reply fills the friends list and the user before the server lookup, which reads
		// Core.Instance.utente.ID. An empty reply falls back to playing without social login.
		if(!String.IsNullOrEmpty(result.Text)){
			PlayerPrefs.SetString("FB","true");
			Core.Instance.updatePreferencesFile();
			DispatchLogCallBack(result.Text);
			HTTPRequest.Instance.Send("User",MetodoHTTP.GET,null,"?FBID=" + Core.Instance.utente.ID ,SendDataCallBack,ErrorCallBack,false);
		}
		else
		{
			Core.Instance.isFacebookLoad = false;
			PlayerPrefs.SetString("FB","false");
			Core.Instance.updatePreferencesFile();
			this.checkBonusGiornaliero();
		}
	}

	private void SendDataCallBack( BSResponse response ){
		if(response.Status != BSResponse.NoAnswer)
		{
			Boolean isAvatarUpdated,isRegistered;
			// Any answered status is parsed. An unregistered user is registered, a stale avatar is
			// updated, and otherwise the friends are sent.
			Core.Instance.utente.Deserialize(GSJson.Deserialize(response.Text),out isAvatarUpdated, out isRegistered);
			if (!isRegistered) {
				HTTPRequest.Instance.Send ("UserRegister", MetodoHTTP.POST, Core.Instance.utente.Serialize(), null, RegisterCallback, ErrorCallBack, false);
			} else if (!isAvatarUpdated) {
				HTTPRequest.Instance.Send ("UpdateUserData", MetodoHTTP.POST, Core.Instance.utente.SerializeForAvatar (), null, AvatarCallBack, ErrorCallBack, false);
			} else {
				this.SendFriendToServer ();
			}
		}
		else
		{
			this.Dialog.setActive(true,TypeExitPopUp.TimeOutJusApi,Localization.Get("NoConnection"),String.Empty);
		}
	}

	private void AvatarCallBack( BSResponse response ){
		if(response.Status != BSResponse.NoAnswer)
		{
			this.SendFriendToServer ();
		}
		else
		{
			this.Dialog.setActive(true,TypeExitPopUp.TimeOutJusApi,Localization.Get("NoConnection"),String.Empty);
		}
	}

	private void RegisterCallback( BSResponse response ){
		if(response.Status != BSResponse.NoAnswer)
		{
			Dictionary<string,object> result = GSJson.Deserialize(response.Text) as Dictionary<string,object>;
			object error;
			// An "Error" key means registration failed; without it, the reply is read as the newly
			// registered user.
			if (result.TryGetValue ("Error", out error)) {
				string message = error as string;
				switch (message) {
				case "Email_already_exist":
					// Builds a fallback address from name and surname with spaces turned into
					// underscores, then registers again, once; a fallback address also taken
					// ends like any other error, in the error dialog.
					string email = Core.Instance.utente.name.ToLower().Replace(' ','_') + Core.Instance.utente.surname.ToLower().Replace(' ','_') + "@players.example";
					if(email != Core.Instance.utente.email)
					{
						Core.Instance.utente.email = email;
						HTTPRequest.Instance.Send ("UserRegister", MetodoHTTP.POST, Core.Instance.utente.Serialize(), null, RegisterCallback, ErrorCallBack, false);
						break;
					}
					goto default;
				default:
					// The server's error code is used as the localization key for the dialog text.
					this.Dialog.setActive(true,TypeExitPopUp.TimeOutJusApi,Localization.Get(message),String.Empty);
					break;
				}
			}
			else
			{
				Core.Instance.utente.Deserialize(GSJson.Deserialize(response.Text));
				this.SendFriendToServer ();
			}
		}
		else
		{
			this.Dialog.setActive(true,TypeExitPopUp.TimeOutJusApi,Localization.Get("NoConnection"),String.Empty);
		}
	}

	private void UpdateCallback( BSResponse response ){
		if(response.Status != BSResponse.NoAnswer)
		{
			this.SendFriendToServer ();
		}
		else
		{
			this.Dialog.setActive(true,TypeExitPopUp.TimeOutJusApi,Localization.Get("NoConnection"),String.Empty);
		}
	}

	private void SendFriendToServer(){
		this.goProgressBar();
		ListMap list_map = new ListMap( );
		list_map.Add( "FBID", Core.Instance.utente.ID );
		// Sends the friend IDs in Core.Instance.amici order; with no friends an empty array is
		// posted.
		String[] friends = new string[Core.Instance.amici.Count];
		for( int i = 0; i < friends.Length; i++ )
			friends[i] = Core.Instance.amici[i].ID;
		list_map.Add( "Friends", friends );
		byte[] data = GSJson.Serialize( list_map );
		HTTPRequest.Instance.Send("Friends",MetodoHTTP.POST,data,null,CheckFriendCallBack,ErrorCallBack,false);
	}

	private void CheckFriendCallBack( BSResponse response ){
		// Unlike the earlier callbacks, only status 200 counts as success here.
		if(response.Status == 200)
		{
			Core.Instance.isAvatarLoading = true;
			this.checkBonusGiornaliero();
		}
		else
		{
			this.Dialog.setActive(true,TypeExitPopUp.TimeOutJusApi,Localization.Get("NoConnection"),String.Empty);
		}

	}

	private static void DispatchLogCallBack( String response ){
		Dictionary<string,object> result = GSJson.Deserialize(response) as Dictionary<string,object>;
		object value;
		List<object> friendsData = new List<object>( );
		// With no "friends" key the list stays empty, and only the user's own data is filled.
		if (result.TryGetValue ("friends", out value)) {
			friendsData = (List<object>)((Dictionary<string, object>)value)["data"];
		}
	
		for( int i = 0; i < friendsData.Count; i++ )
		{
			Friend f = new Friend();
			f.DeserializeFromFB(friendsData[i]);
			// Entries without the "installed" key are not added.
			if(!f.isNull)
			{
				Core.Instance.amici.Add(f);
			}
			else{
				f = null;
			}
		}

		Core.Instance.utente.DeserializeFromFB(result);
	}

	private void CancelDialog(TypeExitPopUp type, Boolean isOverWrite = false){
		// For the save dialog, choosing overwrite uploads the local save again, which returns
		// through FileLogCallBack and can show the dialog again; declining starts the game. A
		// time-out turns social login off, logs out if the SDK is initialised and starts the game.
		if(type == TypeExitPopUp.FileLogPopUp){
			if(isOverWrite)
			{
				FileLog.Instance.SendData(FileLog.Instance.Save(),this.FileLogCallBack,null);
			}else{
				this.startGame();
			}
		}else if(type == TypeExitPopUp.TimeOutJusApi){
			Core.Instance.isFacebookLoad = false;
			if(SA_Singleton<SPFacebook>.instance.IsInited) {
				SA_Singleton<SPFacebook>.instance.Logout();
			}
			this.startGame();
		}
	}

	public void OverWrite(String data){
		// An empty reply resends the local save and "TimeOut" shows the no-connection dialog; any
		// other text does nothing here.
		if(String.IsNullOrEmpty(data)){
			FileLog.Instance.SendData(FileLog.Instance.Save(),this.FileLogCallBack,null);
		}
		else if(data == "TimeOut"){
			this.Dialog.setActive(true,TypeExitPopUp.TimeOutJusApi,Localization.Get("NoConnection"),String.Empty);
		}
	}

	private static void ErrorCallBack( Boolean isError ){
	}

	public void addCannon(){
		// Adds the cannon boost (id 5, level 1) only when the list has none, so repeated calls
		// never duplicate it.
		if(!Core.Instance.utente.listaBoost.getTipoBoost(TipoBoost.Cannon)){
			ItemBoost boost = new ItemBoost();
			boost.setItemBoost(5,"cannon","cannone",1,TipoBoost.Cannon);
			Core.Instance.utente.listaBoost.Add(boost);
		}
	}

	public void startGame(){
		// Every successful path and every abandoned one ends by loading the Start scene here.
		Application.LoadLevel("Start");
	}
}
