/*
 * Runs the start screen. OnAwake registers the page, uploads the save file, sets up social login
 * and the character picker, and wires the dialogs to CancelDialog. On the first launch the
 * GSSerrandaOut object is tweened away. Its start calls AttivaSuono, which may show the daily
 * bonus and, after 1.5 seconds, calls disattiva and then setAudio2, which hides it and starts
 * music. Save-file answers flow through OverWriteCallBack and LogJusApiCallBack, which show
 * conflict or timeout dialogs. The character picker cycles through the user's character list with
 * wrap-around and sizes the sprite from a fixed table.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook;

/// <summary>
/// Manager of the Start Scene
/// </summary>
public class StartManager : AbstractManager
{

	#region PublicMember
	/// <summary>
	/// The is star collected.
	/// </summary>
	public bool isStarCollected;

	public DailyBonus dailyBonusController;
	
	public BoxCollider AddFriend;
	public GameObject GSSerrandaOut;
	private GameObject GSCollider;
	public GameObject GSCharacterChoosen;
	public GameObject ArrowDx;
	public GameObject ArrowSx;
	public UILabel lblPartitaSingola;
	public UILabel lblSfidaAmico;
	#endregion
	
	#region PrivateMember
	private UITexture picture;
	private UISprite sprAddFriend;
	private UISprite sprStart;
	private UISprite sprButtonFB;
	private UISprite sprCharacterChoosen;
	private UISpriteAnimation sprAnimbtnStart;
	private UIButton btnAddFriend;
	private UIButton btnButtonFB;
	private AudioButton abtnGSSerranda;
	
	//Characters
	private ListItemCharacter listCharacter;
	private int pageCharacter;
	private int CountCharacter;
	private string iconName;

	/// <summary>
	/// Native sprite size per icon name; each character in the user's list needs an entry here.
	/// </summary>
	public Dictionary<string, Vector2> SizeCharacter;
	#endregion
	
	#region Init_Method
	
	public override void Init()
	{
		
		
	}
	
	
	/// <summary>
	/// Subscribing while enabled and removing on disable keeps Core from calling this manager after
	/// it is disabled.
	/// </summary>
	private void OnEnable() {
		Core.Instance.LoadActive+=LoadActive;
	}
	
	private void OnDisable() {
		Core.Instance.LoadActive-=LoadActive;
	}
	
	private void LoadActive(bool isLoading) {
		GSLoadingPage.SetActive(isLoading);
	}
	
	/// <summary>
	/// Sets up the start page: labels, save file sync, social login,
	/// character choice and dialog callbacks.
	/// </summary>
	public override void OnAwake()
	{
		Core.Instance.paginaCorrente = PageScene.Start;
		lblPartitaSingola.text=Localization.Get("Arcade");
		lblSfidaAmico.text=Localization.Get("Challenges");
		// Answers go to OverWriteCallBack; FileisSendedCheckSerranda gets whether the upload
		// started.
		FileLog.Instance.SendData(FileLog.Instance.Save(), OverWriteCallBack,FileisSendedCheckSerranda);

		homebtn.GetComponent<BoxCollider>().enabled=false;
		CountCharacter=0;
		
		Core.Instance.manager=this;
		Core.Instance.isChallenge=false;
		
		listCharacter=Core.Instance.utente.listaCharacter;
		
		SizeCharacter=new Dictionary<string, Vector2> ();
		InitSizeCharacter();
		
		CountCharacter=listCharacter.Count;
		sprCharacterChoosen=GSCharacterChoosen.GetComponent<UISprite>();
		// pageCharacter starts at its default 0, so the first character in the list is shown.
		showCharacter(pageCharacter);
		isStarCollected=true;
		richiesta=RequestSequence.FirstTime;

		// A single character needs no browsing arrows.
		if(CountCharacter==1) {
			ArrowDx.SetActive(false);
			ArrowSx.SetActive(false);
		}
		
		if(Core.Instance.noInitialConnection) {
			Core.Instance.initSocial();
		} 
		
		string mobileSocialID = Core.Instance.getMobileSocialID();
		// Fills the user's UiD from the mobile social ID only when the UiD is still empty.
		if (!string.IsNullOrEmpty(mobileSocialID) && string.IsNullOrEmpty(Core.Instance.utente.UiD))
		{
			Core.Instance.utente.UiD = mobileSocialID;
		}

		abtnGSSerranda=GSSerrandaOut.GetComponent<AudioButton>();
		
		GSCollider=cCollider.gameObject;
		CheckSerrandaMove();

		((ExitPopUp)Dialog).setDelegate(CancelDialog);
		overwriteDialog.setDelegate(CancelDialog);
	}
	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Dialog.setActive(true,TypeExitPopUp.ExitPopUp,Localization.Get("Leaving"), string.Empty);
		}
	}
	/// <summary>
	/// TimeOutJusApi on first launch, while GSSerrandaOut is still active, opens it anyway.
	/// Otherwise Facebook is switched off in Core, in the FB preference and in the preferences
	/// file, and then logged out.
	/// </summary>
	private void CancelDialog(TypeExitPopUp type ,bool isOverWrite){
		Time.timeScale = 1f;
		if (type== TypeExitPopUp.FileLogPopUp) {
			if (isOverWrite) {
				FileLog.Instance.SendData(FileLog.Instance.Save(), OverWriteCallBack,null);
			}
		}  else if (type==TypeExitPopUp.TimeOutJusApi) {
			if(Core.Instance.firstTime && GSSerrandaOut.activeInHierarchy) {
				// OnStart names AttivaSuono on this object by string, so renaming that method
				// stops the sound and the bonus.
				iTween.MoveTo(GSSerrandaOut,iTween.Hash("y",3000,"time",1.5f,"isLocal",true,"easetype","easeInCubic","delay",1,"OnStart","AttivaSuono","onstarttarget",gameObject));
			} else {
				Core.Instance.isFacebookLoad=false;
				PlayerPrefs.SetString("FB","false");
				Core.Instance.updatePreferencesFile();
				SPFacebook.instance.Logout();
				
			}
		}
	}
	private void OverWriteCallBack(string data) {
		if(string.IsNullOrEmpty(data)) {
			FileLog.Instance.SendData(FileLog.Instance.Save(), LogJusApiCallBack,null);
		} else if(data=="TimeOut") {
			Dialog.setActive(true,TypeExitPopUp.TimeOutJusApi,Localization.Get("NoConnection"), string.Empty);

		}
	}
	
	
	/// <summary>
	/// Buy gameplay booster.
	/// </summary>
	public override void compraBoostInGameplay()
	{
		Core.Instance.purchaseFromStore("jumpingsushi_pro");
	}
	
	#endregion
	
	#region Private_Method
	
	/// <summary>
	/// Bonus the giornaliero.
	/// </summary>
	private void bonusGiornaliero()
	{
		// The bonus shows only if it has not been marked collected and at least one consecutive
		// day is recorded. The enabled cCollider blocks the page until the stars are collected,
		// because setAudio2 then leaves it on.
		if(!PlayerPrefs.GetString("BonusCollected").Equals("True") && Core.Instance.utente.bonusConsecutiveDays > 0)
		{
			isStarCollected=false;
			cCollider.enabled=true;
			
			dailyBonusController.setStars(Core.Instance.utente.bonusConsecutiveDays,Core.Instance.utente.bonusReward);
		}
	}
	
	private void CheckSerrandaMove() {
		if(Core.Instance.firstTime) {
			// First launch opens GSSerrandaOut right away, as if no upload had started.
			FileisSendedCheckSerranda(false);
		} else {
			setAudio2();
		}
	}
	private void FileisSendedCheckSerranda(bool isSended){
		if(!isSended) {
			iTween.MoveTo(GSSerrandaOut,iTween.Hash("y",3000,"time",1.5f,"isLocal",true,"easetype","easeInCubic","delay",1,"OnStart","AttivaSuono","onstarttarget",gameObject));
		}
	}
	
	private void LogJusApiCallBack(string data) {
		// The FileLog callback is cleared before handling, so a later answer does not call back
		// into this page.
		FileLog.Instance.setNullCallBack();
		if(!string.IsNullOrEmpty(data)) {
			if(data!="TimeOut") {
				overwriteDialog.setActive(true,Localization.Get("TwoSavedGames"), data);
				
			} else {
				Dialog.setActive(true,TypeExitPopUp.TimeOutJusApi,Localization.Get("NoConnection"), string.Empty);
				
			}
		}
		if(Core.Instance.firstTime && GSSerrandaOut.activeInHierarchy) {
			
			iTween.MoveTo(GSSerrandaOut,iTween.Hash("y",3000,"time",1.5f,"isLocal",true,"easetype","easeInCubic","delay",1,"OnStart","AttivaSuono","onstarttarget",gameObject));
		}
	}
	/// <summary>
	/// Attiva the suono dopo aver shiftato la serranda.
	/// </summary>
	public void AttivaSuono()
	{
		abtnGSSerranda.PlaySound();
		
		bonusGiornaliero();
		
		// Invoked by name after the 1.5-second tween, so the method name must match.
		Invoke("disattiva",1.5f);
	}
	private void disattiva()
	{
		Core.Instance.firstTime=false;
		
		setAudio2();
		
	}
	/// <summary>
	/// Plays the background audio and hides the shutter.
	/// </summary>
	private void setAudio2()	
	{
		// Background track 2 is not restarted when the current page is ChoosePlayer, Ranking or
		// Market.
		if(!controlPage(Core.Instance.paginaCorrente)) {
			AudioManager.Instance.PlayAudio(2, true, ClipType.Background, 0f);
		}
		
		GSSerrandaOut.SetActive(false);
		
		if(isStarCollected) {
			cCollider.enabled=false;
		}
		
	}
	
	private bool controlPage(PageScene scene)
	{
		if(scene== PageScene.ChoosePlayer) {
			return true;
		}
		if(scene == PageScene.Ranking || scene == PageScene.Market) {
			return true;
		}
		return false;
	}
	
	#endregion
	
	//PULSANTI
	public void GoToMarket()
	{
		Core.Instance.paginaCorrente=PageScene.Start;
		Application.LoadLevel("Market");
	}
	
	public void GoToRanking()
	{
		Core.Instance.paginaCorrente=PageScene.Start; 
		Application.LoadLevel("Classifica");
	}
	#region PrivateMethod
	
	
	
	//character
	
	private void InitSizeCharacter()
	{
		SizeCharacter.Add("oni_cappello",new Vector2(516f,485f));
		SizeCharacter.Add("oni_ninja",new Vector2(644f,539f));
		SizeCharacter.Add("oni_samurai",new Vector2(553f,453f));
		SizeCharacter.Add("oni_sumo",new Vector2(458f,507f));
		SizeCharacter.Add("sushi_cappello",new Vector2(516f,485f));
		SizeCharacter.Add("sushi_geisha",new Vector2(474f,556f));
		SizeCharacter.Add("sushi_ninja",new Vector2(597f,622f));
		SizeCharacter.Add("sushi_normale",new Vector2(481f,425f));
		SizeCharacter.Add("sushi_vecchio",new Vector2(474f,562f));
	}
	
	public void NextCharacterChoice()
	{
		pageCharacter++;
		// Wraps forward; with 3 characters the page goes from 2 to 0.
		if(pageCharacter==CountCharacter)
			pageCharacter=0;
		showCharacter(pageCharacter);        
	}
	
	private void showCharacter(int pageCharacter)
	{
		iconName=listCharacter[pageCharacter].iconName;
		sprCharacterChoosen.spriteName=iconName+"_player";
		
		//pixel perfect
		PixelPerfect(iconName,sprCharacterChoosen);
	}
	
	private void PixelPerfect(string name, UISprite sprite)
	{
		// Throws KeyNotFoundException for an icon name not added in InitSizeCharacter.
		sprite.width=(int)SizeCharacter[name].x;
		sprite.height=(int)SizeCharacter[name].y;
	}
	
	public void PreviousCharacterChoice()
	{
		pageCharacter--;
		// Wraps backward; with 3 characters the page goes from 0 to 2.
		if(pageCharacter==-1)
			pageCharacter=CountCharacter-1;
		
		showCharacter(pageCharacter);        
	}
	
	public void GoToGameplay()
	{
		AudioManager.Instance.PlayAudio(1,false, ClipType.Background, 0f);
		Core.Instance.utente.CharacterChoose=iconName;
		// The scene name is the enum name followed by the main screen resolution string.
		Application.LoadLevel(PageScene.Gameplay+ResolutionData.Instance.mainScreen.Resolution);
	}
	
	public void GoToChallenge()
	{
		Core.Instance.utente.CharacterChoose=iconName;
		Application.LoadLevel(PageScene.Challenge+ResolutionData.Instance.mainScreen.Resolution);
	}
	#endregion
}
