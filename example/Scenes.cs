// The scene setups (what each scene file holds): the objects the scene's scripts dereference, their public fields, and the buttons wired to the methods they call.
using System.Collections.Generic;
using UnityEngine;
using static Ui;

public static class Scenes {
	/// <summary>
	/// Each name is mapped to the method that builds that scene; Host.Start asks for "Loading" and
	/// Loading sets FirstScene to "Start", so both names must stay as registered here.
	/// </summary>
	public static void Register() {
		Engine.RegisterScene("Loading", Loading);
		Engine.RegisterScene("Start", StartScene);
		Engine.RegisterScene("ChoosePlayer", ChoosePlayer);
		Engine.RegisterScene("Gameplay", GameplayScene.Build);
		Engine.RegisterScene("GameOver", GameOver);
		Engine.RegisterScene("Classifica", Classifica);
		Engine.RegisterScene("Market", Market);
		Engine.RegisterScene("Challenge", Challenge);
		Engine.RegisterScene("Examples", Examples);
	}

	/// <summary>
	/// ListAudio receives these clips in this order, so reordering or inserting one changes which
	/// clip each index of ListAudio holds.
	/// </summary>
	static readonly string[] clips = { "button", "run_start", "menu_music", "gameplay_music", "game_over", "fall", "ready_go", "friend_beaten", "coin", "boost_taken" };

	public static void Loading() {
		AudioManager audio = Obj("AudioManager").AddComponent<AudioManager>();
		audio.ListAudio = new AudioClip[clips.Length];
		for (int i = 0; i < clips.Length; i++)
			audio.ListAudio[i] = Clip(clips[i]);
		// Two AudioSource components on the same object, one assigned as BackGround and one as
		// Button.
		audio.BackGround = audio.gameObject.AddComponent<AudioSource>();
		audio.Button = audio.gameObject.AddComponent<AudioSource>();
		audio.Volume = 0.5f;

		LoadingManager m = Obj("LoadingManager").AddComponent<LoadingManager>();
		GameObject root = ManagerBase(m, sideMenus: false);
		// The spinner below is a child of GSLoadingPage, so the page is switched on here for it to
		// be active in the hierarchy.
		m.GSLoadingPage.SetActive(true);
		ResolutionManager res = root.AddComponent<ResolutionManager>();
		// FirstScene is a scene name and must match a registered one, here the StartScene builder.
		res.FirstScene = "Start";
		res.Dialog = m.Dialog;
		// The script reads index 2 only; the one resolution table fills the list.
		res.ltaRisoluzioni = new List<TextAsset> { Text("Risoluzioni"), Text("Risoluzioni"), Text("Risoluzioni") };
		UISpriteAnimation anim = At(Sprite("loading", m.GSLoadingPage, "loading1").gameObject, 0, 0).AddComponent<UISpriteAnimation>();
		anim.namePrefix = "loading";
		// The spinner is set to loop, and res.loading holds the animation component rather than
		// its object.
		anim.loop = true;
		res.loading = anim;
	}

	public static void StartScene() {
		StartManager m = Obj("StartManager").AddComponent<StartManager>();
		GameObject root = ManagerBase(m, null, "GoToRanking", "GoToMarket");
		m.cCollider.enabled = true;
		// The character picture starts with an empty sprite name at (0, 150), between the arrows
		// at x -300 and 300 that step through the characters.
		m.GSCharacterChoosen = At(Sprite("GSCharacterChoosen", root, "").gameObject, 0, 150);
		m.ArrowDx = At(Button("ArrowDx", root, m, "NextCharacterChoice", "freccia_dx"), 300, 150);
		m.ArrowSx = At(Button("ArrowSx", root, m, "PreviousCharacterChoice", "freccia_sx"), -300, 150);
		GameObject play = At(Button("btnPartitaSingola", root, m, "GoToGameplay", "btn_partita"), 0, -250);
		m.lblPartitaSingola = Label("lblPartitaSingola", play);
		GameObject challenge = At(Button("btnSfidaAmico", root, m, "GoToChallenge", "btn_sfida"), 0, -450);
		m.lblSfidaAmico = Label("lblSfidaAmico", challenge);

		// The daily bonus is a hidden child of root holding five stars at y 200, x from -300 in
		// steps of 150: -300, -150, 0, 150, 300.
		DailyBonus bonus = Obj("DailyBonus", root).AddComponent<DailyBonus>();
		GameObject b = bonus.gameObject;
		bonus.stars = new DailyBonusStar[5];
		for (int i = 0; i < bonus.stars.Length; i++) {
			DailyBonusStar star = At(Obj("star" + (i + 1), b), -300 + i * 150, 200).AddComponent<DailyBonusStar>();
			// Each star has three state sprites stacked at its centre; Past and Bonus start
			// hidden, leaving Next visible.
			star.Bonus = Sprite("Bonus", star.gameObject, "stella_bonus").gameObject;
			star.Past = Sprite("Past", star.gameObject, "stella_presa").gameObject;
			star.Next = Sprite("Next", star.gameObject, "stella_vuota").gameObject;
			star.Past.SetActive(false);
			star.Bonus.SetActive(false);
			bonus.stars[i] = star;
		}
		bonus.awardLabel = At(Label("awardLabel", b).gameObject, 0, 50).GetComponent<UILabel>();
		// Three button sets: menu1 collects (showAward) or gives up (rinuncia), menu2 confirms
		// with earnAward, menu3 retries earnAward or closes; only menu1 is left active inside the
		// hidden object.
		bonus.menu1 = Obj("menu1", b);
		At(Button("btnShowAward", bonus.menu1, bonus, "showAward", "btn_ritira"), 0, -150);
		At(Button("btnRinuncia", bonus.menu1, bonus, "rinuncia", "btn_chiudi"), 0, -300);
		bonus.menu2 = Obj("menu2", b);
		At(Button("btnEarnAward", bonus.menu2, bonus, "earnAward", "btn_ok"), 0, -150);
		bonus.menu2loading = Sprite("menu2loading", b, "loading1").gameObject;
		bonus.menu3 = Obj("menu3", b);
		At(Button("btnRetryAward", bonus.menu3, bonus, "earnAward", "btn_riprova"), 0, -150);
		At(Button("btnCloseAward", bonus.menu3, bonus, "rinuncia", "btn_chiudi"), 0, -300);
		bonus.menu2.SetActive(false);
		bonus.menu2loading.SetActive(false);
		bonus.menu3.SetActive(false);
		b.SetActive(false);
		m.dailyBonusController = bonus;

		m.GSSerrandaOut = Sprite("GSSerrandaOut", root, "serranda").gameObject;
		Sound(m.GSSerrandaOut, "shutter");
		Layout(root, 100);
	}

	public static void ChoosePlayer() {
		BoostChoiceManager m = Obj("BoostChoiceManager").AddComponent<BoostChoiceManager>();
		// Repeats Start's character picker (sprite at 0,150, arrows at x 300 and -300) with play
		// and exit buttons added; the exit button and ManagerBase's first string both name
		// GoToStart.
		GameObject root = ManagerBase(m, "GoToStart");
		m.GSCharacterChoosen = At(Sprite("GSCharacterChoosen", root, "").gameObject, 0, 150);
		m.ArrowDx = At(Button("ArrowDx", root, m, "NextCharacterChoice", "freccia_dx"), 300, 150);
		m.ArrowSx = At(Button("ArrowSx", root, m, "PreviousCharacterChoice", "freccia_sx"), -300, 150);
		m.GSPlay = At(Button("GSPlay", root, m, "GoToGameplay", "btn_play"), 0, -300);
		m.GSExit = At(Button("GSExit", root, m, "GoToStart", "btn_indietro"), -400, -800);
		m.GSCollider = Collider("GSCollider", root, true).gameObject;
	}

	public static void GameOver() {
		GameOverManager m = Obj("GameOverManager").AddComponent<GameOverManager>();
		// Same three method names as in Challenge; the home, ranking and market buttons below call
		// these same methods.
		GameObject root = ManagerBase(m, "ReturnHome", "ReturnRanking", "GoMarketScene");
		Rewire(m.lanternaFb.gameObject, "Connection");
		m.lblScore = At(Label("lblScore", root).gameObject, 0, 300).GetComponent<UILabel>();
		m.lblHighScore = At(Label("lblHighScore", root).gameObject, 0, 200).GetComponent<UILabel>();
		GameObject retry = At(Button("btnRetry", root, m, "ReturnGameplay", "btn_riprova"), 0, -100);
		m.lblStart = Label("lblStart", retry);
		At(Button("btnHome", root, m, "ReturnHome", "btn_home"), -300, -350);
		At(Button("btnRanking", root, m, "ReturnRanking", "btn_classifica"), 0, -350);
		At(Button("btnMarket", root, m, "GoMarketScene", "btn_market"), 300, -350);
		At(Button("btnInvite", root, m, "InviteFriends", "btn_invita"), 0, -550);
		// The blocker is a depth-3 sprite with a BoxCollider; both the collider and the object
		// start off, and GameOverManager holds the collider.
		UISprite blocker = Sprite("Collider", root, "collider");
		blocker.depth = 3;
		m.Collider = blocker.gameObject.AddComponent<BoxCollider>();
		m.Collider.enabled = false;
		blocker.gameObject.SetActive(false);
	}

	public static void Classifica() {
		RankingManager m = Obj("RankingManager").AddComponent<RankingManager>();
		GameObject root = ManagerBase(m, "EscButton");
		// The back and leaderboard buttons take the bottom corners (-400,-800) and (400,-800);
		// back sits in the same corner as in Market and ChoosePlayer.
		m.tegole = At(Sprite("tegole", root, "tegole-ranking").gameObject, 0, 700).GetComponent<UISprite>();
		At(Button("btnBack", root, m, "EscButton", "btn_indietro"), -400, -800);
		At(Button("btnLeaderboard", root, m, "setSocialRanking", "btn_google"), 400, -800);
		m.scrollContainer = At(Sprite("scrollContainer", root, "scrollbar").gameObject, 450, 0);
		// The grid sits at y 500 and its ten rows get no position of their own here.
		m.griglia = At(Obj("griglia", root), 0, 500).AddComponent<UIGrid>();
		m.ranks = new List<Rank>();
		// Ten rows, Rank1 to Rank10, each inactive with all six parts inactive too; m.ranks keeps
		// them in the same order.
		for (int i = 0; i < 10; i++) {
			Rank r = Obj("Rank" + (i + 1), m.griglia.gameObject).AddComponent<Rank>();
			GameObject g = r.gameObject;
			r.temple = At(Sprite("temple", g, "rank").gameObject, 0, 0).GetComponent<UISprite>();
			r.rank = At(Label("rank", g).gameObject, -300, 0).GetComponent<UILabel>();
			r.avatar = At(Obj("avatar", g), -180, 0).AddComponent<UITexture>();
			r.lblname = At(Label("lblname", g).gameObject, 0, 0).GetComponent<UILabel>();
			r.score = At(Label("score", g).gameObject, 300, 0).GetComponent<UILabel>();
			r._animation = Obj("animation", g).AddComponent<UISpriteAnimation>();
			// The six fields are components, so each one's own GameObject is switched off, not the
			// row.
			foreach (Component c in new Component[] { r.temple, r.rank, r.avatar, r.lblname, r.score, r._animation })
				c.gameObject.SetActive(false);
			g.SetActive(false);
			m.ranks.Add(r);
		}
		m.loading = Sprite("loading", root, "loading1").gameObject;
		// bCollider stays active, with a UIPanel and a BoxCollider on the same object.
		m.bCollider = Obj("bCollider", root);
		m.bCollider.AddComponent<UIPanel>();
		m.bCollider.AddComponent<BoxCollider>();
		// The popup shows two avatars at x -200 and 200; its close button calls EscButton, the
		// same method as the back button.
		m.PopupAmicoSuperato = Obj("PopupAmicoSuperato", root);
		m.avatarMio = At(Obj("avatarMio", m.PopupAmicoSuperato), -200, 100).AddComponent<UITexture>();
		m.avatarAvversario = At(Obj("avatarAvversario", m.PopupAmicoSuperato), 200, 100).AddComponent<UITexture>();
		At(Button("btnCondividi", m.PopupAmicoSuperato, m, "CondiviRisultato", "btn_condividi"), 0, -150);
		At(Button("btnChiudi", m.PopupAmicoSuperato, m, "EscButton", "btn_chiudi"), 0, -300);
		m.PopupAmicoSuperato.SetActive(false);
	}

	public static void Market() {
		MarketManager m = Obj("MarketManager").AddComponent<MarketManager>();
		GameObject root = ManagerBase(m, "EscButton");
		m.audioClip = Clip("purchase");
		// totalMoney sits at the top right; three tabs at x -300, 0 and 300 on y 550 switch the
		// list through setBoosts, setCharacters and setMoney.
		m.totalMoney = At(Label("totalMoney", root).gameObject, 300, 700).GetComponent<UILabel>();
		At(Button("btnBoosts", root, m, "setBoosts", "tab_boost"), -300, 550);
		At(Button("btnCharacters", root, m, "setCharacters", "tab_personaggi"), 0, 550);
		At(Button("btnMoney", root, m, "setMoney", "tab_monete"), 300, 550);
		At(Button("btnBack", root, m, "EscButton", "btn_indietro"), -400, -800);
		// Unlike Challenge's list, this scroll view gets a UIPanel and a UIScrollView, and the
		// grid is its child.
		GameObject view = Obj("scrollview", root);
		view.AddComponent<UIPanel>();
		m.scrollview = view.AddComponent<UIScrollView>();
		m.grid = Obj("grid", view).AddComponent<UIGrid>();
		Layout(root, 200);

		// The row template is built as its own root object, not under root, then made a prefab
		// that m.prefab refers to.
		PurchasePrefab p = Obj("PurchasePrefab").AddComponent<PurchasePrefab>();
		GameObject row = p.gameObject;
		// The picture and the description sit at the same place and both call showDescription;
		// only the picture starts shown.
		p.picture = At(Tap(Sprite("picture", row, "").gameObject, p, "showDescription"), -200, 0).GetComponent<UISprite>();
		p.description = At(Tap(Label("description", row).gameObject, p, "showDescription"), -200, 0).GetComponent<UILabel>();
		p.description.gameObject.SetActive(false);
		p.levelPrice = At(Label("levelPrice", row).gameObject, 200, 50).GetComponent<UILabel>();
		p.leveling = At(Obj("leveling", row), 200, -50);
		// Three level marks 60 apart; only lev1 starts visible.
		p.lev1 = At(Sprite("lev1", p.leveling, "livello").gameObject, -60, 0);
		p.lev2 = At(Sprite("lev2", p.leveling, "livello").gameObject, 0, 0);
		p.lev3 = At(Sprite("lev3", p.leveling, "livello").gameObject, 60, 0);
		p.lev2.SetActive(false);
		p.lev3.SetActive(false);
		p.locked = At(Sprite("locked", row, "lucchetto").gameObject, -200, 0);
		p.buyButton = At(Button("buyButton", row, p, "buyBoost", "btn_compra"), 200, -150);
		p.buyOrRestore = Label("buyOrRestore", p.buyButton, "Buy");
		// restore sits beside buyButton, at x 350 against 200, and calls restorePurchase instead
		// of buyBoost.
		p.restore = At(Button("restore", row, p, "restorePurchase", "btn_ripristina"), 350, -150);
		Engine.MakePrefab(row);
		m.prefab = p;
	}

	public static void Challenge() {
		ChallengeManager m = Obj("ChallengeManager").AddComponent<ChallengeManager>();
		GameObject root = ManagerBase(m, "ReturnHome", "ReturnRanking", "GoMarketScene");
		At(Button("btnPlay", root, m, "ReturnGameplay", "btn_play"), 0, -650);
		At(Button("btnInvite", root, m, "inviteFriends", "btn_invita"), 300, -800);
		At(Button("btnRefresh", root, m, "refresh", "btn_aggiorna"), -300, -800);
		// The grid is nested under a scrollview object that gets no components of its own here.
		m.grid = Obj("grid", Obj("scrollview", root)).AddComponent<UIGrid>();
		m.loading = Sprite("loading", root, "loading1").gameObject;

		// The loading popup holds a label, a spinner and three alternative contents; warning,
		// friends and connection start hidden, then the whole popup.
		m.loadingPopUp = Obj("loadingPopUp", root);
		GameObject lp = m.loadingPopUp;
		m.loadingPopUpLabel = At(Label("loadingPopUpLabel", lp).gameObject, 0, 100).GetComponent<UILabel>();
		m.loadingPopUpAnimation = Sprite("loadingPopUpAnimation", lp, "loading1").gameObject;
		m.loadingPopUpWarning = Sprite("loadingPopUpWarning", lp, "warning").gameObject;
		m.loadingPopUpFriends = Obj("loadingPopUpFriends", lp);
		// Both invite buttons, on root and in the popup, call inviteFriends, and both refresh and
		// retry-connection call refresh.
		At(Button("btnInviteFriends", m.loadingPopUpFriends, m, "inviteFriends", "btn_invita"), 0, -150);
		m.loadingPopUpConnection = Obj("loadingPopUpConnection", lp);
		At(Button("btnRetryConnection", m.loadingPopUpConnection, m, "refresh", "btn_riprova"), 0, -150);
		m.loadingPopUpWarning.SetActive(false);
		m.loadingPopUpFriends.SetActive(false);
		m.loadingPopUpConnection.SetActive(false);
		lp.SetActive(false);

		m.popUpChallenge = Obj("popUpChallenge", root);
		GameObject pc = m.popUpChallenge;
		m.sfidato = At(Obj("sfidato", pc), 0, 200).AddComponent<UITexture>();
		m.sfidalbl = Label("sfidalbl", pc);
		// Confirm and retry share (-150,-200); only confirm starts shown, so the two occupy one
		// slot with retry hidden.
		m.confermaSfida = At(Button("confermaSfida", pc, m, "mandaSfida", "btn_sfida"), -150, -200);
		m.riprovaSfida = At(Button("riprovaSfida", pc, m, "riprova", "btn_riprova"), -150, -200);
		At(Button("btnIndietro", pc, m, "rifiutaMandareSfida", "btn_chiudi"), 150, -200);
		m.riprovaSfida.SetActive(false);
		pc.SetActive(false);

		m.prefab = ChallengeRow();
	}

	// The ChallengePrefab asset: a list row with one panel per challenge state.
	static GameObject ChallengeRow() {
		// Each row carries five state panels, storico, terminata, ricevuta, corri and pending,
		// each with its own labels and buttons; all five start hidden, leaving only the username
		// and picture until one is switched on.
		ChallengePrefab p = Obj("ChallengePrefab").AddComponent<ChallengePrefab>();
		GameObject row = p.gameObject;
		p.username = At(Label("username", row).gameObject, -100, 60).GetComponent<UILabel>();
		p.userPicture = At(Obj("userPicture", row), -300, 0).AddComponent<UITexture>();
		p.userPicture.material = new Material(Shader.Find("Unlit/Transparent Colored"));

		p.storico = Obj("storico", row);
		p.sYourLabel = At(Label("sYourLabel", p.storico).gameObject, 0, 0).GetComponent<UILabel>();
		p.sFriendLabel = At(Label("sFriendLabel", p.storico).gameObject, 100, 0).GetComponent<UILabel>();
		At(Button("btnSfida", p.storico, p, "createRace", "btn_sfida"), 300, 0);

		p.terminata = Obj("terminata", row);
		p.tChallStatus = At(Label("tChallStatus", p.terminata).gameObject, 0, 30).GetComponent<UILabel>();
		p.tYourLabel = At(Label("tYourLabel", p.terminata).gameObject, 0, -30).GetComponent<UILabel>();
		p.tFriendLabel = At(Label("tFriendLabel", p.terminata).gameObject, 100, -30).GetComponent<UILabel>();
		// riscatta and eliminaSfida overlap at (300,0) and both call riscattaPremio; they start
		// hidden along with condividi.
		p.riscatta = At(Button("riscatta", p.terminata, p, "riscattaPremio", "btn_riscatta"), 300, 0);
		p.eliminaSfida = At(Button("eliminaSfida", p.terminata, p, "riscattaPremio", "btn_elimina"), 300, 0);
		p.condividi = At(Button("condividi", p.terminata, p, "shareResult", "btn_condividi"), 200, -60);
		p.riscatta.SetActive(false);
		p.eliminaSfida.SetActive(false);
		p.condividi.SetActive(false);

		p.ricevuta = Obj("ricevuta", row);
		p.rChallStatus = At(Label("rChallStatus", p.ricevuta).gameObject, 0, 0).GetComponent<UILabel>();
		At(Button("btnAccetta", p.ricevuta, p, "acceptRace", "btn_accetta"), 200, 0);
		At(Button("btnRifiuta", p.ricevuta, p, "refuseRace", "btn_rifiuta"), 350, 0);

		p.corri = Obj("corri", row);
		p.cChallStatus = At(Label("cChallStatus", p.corri).gameObject, 0, 0).GetComponent<UILabel>();
		At(Button("btnCorri", p.corri, p, "startRace", "btn_corri"), 300, 0);

		p.pending = Obj("pending", row);
		p.pChallStatus = At(Label("pChallStatus", p.pending).gameObject, 0, 30).GetComponent<UILabel>();
		p.pYourLabel = At(Label("pYourLabel", p.pending).gameObject, 0, -30).GetComponent<UILabel>();
		At(Button("btnInviaPunteggio", p.pending, p, "sendScore", "btn_aggiorna"), 300, 0);

		foreach (GameObject panel in new[] { p.storico, p.terminata, p.ricevuta, p.corri, p.pending })
			panel.SetActive(false);
		Engine.MakePrefab(row);
		return row;
	}

	public static void Examples() {
		// Two cameras: the main one, tagged MainCamera, and a viewport camera whose UIViewport
		// takes the main one as sourceCamera.
		Camera main = Obj("Main Camera").AddComponent<Camera>();
		main.gameObject.tag = "MainCamera";
		GameObject view = Obj("Viewport Camera");
		view.AddComponent<Camera>();
		UIViewport viewport = view.AddComponent<UIViewport>();
		viewport.sourceCamera = main;
		// The markers frame the middle half of the main camera's view (orthographic half-height 5).
		float aspect = (float)Screen.width / Screen.height;
		// For a 1080x1920 screen the aspect is 0.5625, so the markers sit at (-1.406, 2.5) and
		// (1.406, -2.5), spanning half of the width 10*0.5625 and half of the height 10.
		viewport.topLeft = At(Obj("TopLeft"), -2.5f * aspect, 2.5f).transform;
		viewport.bottomRight = At(Obj("BottomRight"), 2.5f * aspect, -2.5f).transform;
		viewport.fullSize = 1f;
		// The three example components each get their own object, with no further setup.
		Obj("FetchStream").AddComponent<FetchStream>();
		Obj("TimeoutTest").AddComponent<TimeoutTest>();
		Obj("WebSocketExample").AddComponent<WebSocketExample>();
	}
}
