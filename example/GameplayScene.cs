// The Gameplay scene setup (what its scene file holds): GameplayManager and all it names: the player, the cup/coin/stick/tile prefab assets, the boost, the scrolling background, the disablers, menus and labels.
using System.Collections.Generic;
using UnityEngine;
using static Ui;

public static class GameplayScene {
	// Units are the UI root's pixels (the root scales them to 2 world units per screen height); the game panel and the
	// background have scale 1. Each collider sits where the scripts need the contact (the player's position is its feet).
	public static void Build() {
		ScreenSize screen = ResolutionData.Instance.mainScreen;
		int h = screen != null ? screen.height : 1920;
		int top = h / 2, bottom = -top;

		// Made first so that it wakes first: every gameplay script reads Core.Instance.manager in its Awake.
		GameplayManager m = Obj("GameplayManager").AddComponent<GameplayManager>();
		GameObject root = ManagerBase(m, "backToStart");
		// No side menus or Facebook lantern during a run (the pause screen has home and audio).
		m.impostazionibtn.SetActive(false);
		m.menu.SetActive(false);
		m.lanternaFb.gameObject.SetActive(false);
		m.prezzoVitaExtra = 300;
		m.prezzoCannone = new List<int> { 150, 300, 450 };
		m.LunghezzaPattern = new List<int> { 3, 15, 20 };
		m.AltezzaDivBack = new List<int> { 852, 2560 };
		m.immaginiBG = new List<Texture2D> { Resources.Load<Texture2D>("sfondo1") };

		// The game panel stays put; the background under it scrolls down as the player climbs.
		GameObject panel = Obj("GamePanel", root);
		panel.AddComponent<UIPanel>();
		m.background = Obj("Background", panel);
		GameObject anchor = Obj("ScoreAnchor", m.background);
		m.scoreObjectPosition = anchor.transform;

		// The base the player first drops onto: its collider is a 100 high slab whose top is 40 above the screen bottom
		// (a fall from the jump's top at 60 crosses it one frame before it would reach the ObjectDisabler).
		GameObject floor = At(Obj("Base", m.background), 0, bottom);
		floor.tag = "Base";
		floor.AddComponent<UITexture>().mainTexture = m.immaginiBG[0];
		Box(floor, 1728, 100, -10, false);
		BackgroundPrefab floorTile = floor.AddComponent<BackgroundPrefab>();
		floorTile.Tipo = BackgroundType.Divisore;
		floorTile.immagine = m.immaginiBG[0];
		m.backgroundBase = floor;

		// Below the screen: cups, coins and boosts that reach it are recycled, a player that falls in ends the run.
		Detector("ObjectDisabler", panel, m, bottom - 170, 300);
		// Far below: a background tile is switched off once it is wholly under the screen.
		Detector("BackgroundDisabler", panel, m, bottom - 2840, 400);
		// Just above the screen: a tile leaving it brings the next one, sticks end there, a player carried out ends the run.
		Detector("SpawnCollider", panel, m, top + 50, 100);

		m.player = PlayerObject(m, panel, bottom);
		m.playerColl = m.player.GetComponent<BoxCollider2D>();
		Player player = m.player.GetComponent<Player>();
		m.animazioneBoost = player.boost;

		m.cannon = At(Sprite("cannon", panel, "cannone1").gameObject, 0, bottom);
		UISpriteAnimation cannonAnim = m.cannon.AddComponent<UISpriteAnimation>();
		cannonAnim.namePrefix = "cannone";
		cannonAnim.loop = false;
		cannonAnim.enabled = false;
		m.cannon.SetActive(false);
		m.colatura = At(Sprite("colatura", panel, "colatura").gameObject, 0, bottom + 200);
		m.colatura.SetActive(false);

		// The boost pickup: a scene object, woken active (BoostManager hides it itself) and shown when placed.
		GameObject boost = Sprite("Boost", m.background, "wasabi_animation1").gameObject;
		boost.tag = "Boost";
		boost.GetComponent<UISprite>().width = 120;
		boost.GetComponent<UISprite>().height = 120;
		boost.AddComponent<UISpriteAnimation>().namePrefix = "wasabi_animation";
		Box(boost, 120, 120, 0, false);
		Sound(boost, "boost_taken");
		m.boostM = boost.AddComponent<BoostManager>();
		m.boostM.tipoboost = TipoBoost.Wasabi;
		string[] voices = { "boost", "sushi_normale", "sushi_cappello", "sushi_ninja", "oni_cappello", "oni_sumo", "sushi_geisha", "sushi_vecchio", "oni_samurai", "oni_ninja" };
		m.boostM.clipBoost = new AudioClip[voices.Length];
		for (int i = 0; i < voices.Length; i++)
			m.boostM.clipBoost[i] = Clip("wasabi_" + voices[i]);
		m.boost = boost;

		m.block = CupPrefab();
		m.coin = CoinPrefab();
		m.stick = StickPrefab();
		m.prefabBackground = TilePrefab();

		// The heads-up display.
		m.scoreObject = At(Obj("Score", root), 0, top - 100);
		m.scoreLabel = Label("scoreLabel", m.scoreObject, "0 m");
		m.coinSprite = At(Sprite("coinSprite", m.scoreObject, "moneta").gameObject, 150, -28).GetComponent<UISprite>();
		m.coinLabel = At(Label("coinLabel", m.scoreObject, "0").gameObject, 250, -28).GetComponent<UILabel>();
		At(Button("btnPausa", root, m, "Pausa", "btn_pausa"), 450, top - 100);
		UISprite geisha = At(Sprite("geisha", root, "geisha1").gameObject, -400, top - 350).GetComponent<UISprite>();
		m.geishaAnimSprite = geisha;
		m.geishaAnim = geisha.gameObject.AddComponent<UISpriteAnimation>();
		m.geishaAnim.namePrefix = "geisha";
		m.geishaAnim.loop = false;
		m.geishaAnim.enabled = false;
		m.LivelloLbl = At(Label("LivelloLbl", root).gameObject, 0, 300).GetComponent<UILabel>();
		m.LivelloLbl.gameObject.SetActive(false);
		m.readyGo = Label("readyGo", root, "3").gameObject;
		m.readyGo.SetActive(false);
		m.megaCollider = Collider("megaCollider", root, false);

		m.bgTutorial = Sprite("bgTutorial", root, "bg_tutorial").gameObject;
		m.tutorial = Button("tutorial", root, m, "tutorialTap", "tutorial");
		m.tutorial.SetActive(false);

		m.pauseScreen = Sprite("pauseScreen", root, "bg_pausa").gameObject;
		At(Button("btnRiprendi", m.pauseScreen, m, "Pausa", "btn_play"), 0, 100);
		At(Button("btnHome", m.pauseScreen, m, "backToStart", "btn_home"), -250, -150);
		m.toggleAudioButton = At(Button("btnAudio", m.pauseScreen, null, null, "btn_audio_attivo"), 250, -150);
		m.toggleAudioButton.AddComponent<AudioChange>();
		m.pauseScreen.SetActive(false);

		// Before the run: fire the cannon for coins, or start normally (also after 5 s).
		m.menuCannon = Sprite("menuCannon", root, "bg_cannone").gameObject;
		m.cannonInfoLabel = At(Label("cannonInfoLabel", m.menuCannon).gameObject, 0, 250).GetComponent<UILabel>();
		m.cannonButton = At(Button("cannonButton", m.menuCannon, m, "acquistaCannone", "btn_cannone"), 0, 50);
		m.cannonPriceLabel = At(Label("cannonPriceLabel", m.cannonButton).gameObject, 30, 0).GetComponent<UILabel>();
		m.cannonCoin = At(Sprite("cannonCoin", m.cannonButton, "moneta").gameObject, -60, 0).GetComponent<UISprite>();
		m.cannonTimer = At(Label("cannonTimer", m.menuCannon, "5 sec").gameObject, 0, -100).GetComponent<UILabel>();
		At(Button("btnNoCannon", m.menuCannon, m, "startGameNormal", "btn_no"), 0, -250);
		m.menuCannon.SetActive(false);

		// After a fall: buy another life (coins, or the store), or give up and see the ranking (also after 6 s).
		m.menuExtraLife = Sprite("menuExtraLife", root, "bg_vita").gameObject;
		m.extraLifeButton = At(Button("extraLifeButton", m.menuExtraLife, m, "acquistaVita", "btn_vita"), 0, 50);
		m.extraLifePriceLabel = At(Label("extraLifePriceLabel", m.extraLifeButton).gameObject, 30, 0).GetComponent<UILabel>();
		m.extraLifeCoin = At(Sprite("extraLifeCoin", m.extraLifeButton, "moneta").gameObject, -60, 0).GetComponent<UISprite>();
		m.extraLifeTimer = At(Label("extraLifeTimer", m.menuExtraLife, "5 sec").gameObject, 0, -100).GetComponent<UILabel>();
		At(Button("btnNoExtraLife", m.menuExtraLife, m, "cancelExtraLifeMenu", "btn_no"), 0, -250);
		m.menuExtraLife.SetActive(false);
	}

	// The player: position is its feet; its collider is the 80 high band above them (what lands on cups and the base).
	static GameObject PlayerObject(GameplayManager m, GameObject panel, int bottom) {
		GameObject go = At(Sprite("Player", panel, "anim_sushi_normale1").gameObject, 0, bottom + 280);
		go.tag = "Player";
		go.GetComponent<UISprite>().width = 372;
		go.GetComponent<UISprite>().height = 329;
		UISpriteAnimation anim = go.AddComponent<UISpriteAnimation>();
		anim.loop = false;
		anim.enabled = false;
		BoxCollider2D coll = Box(go, 160, 80, 40, false);
		coll.enabled = false;
		Sound(go, "jump");
		Player player = go.AddComponent<Player>();

		// The boost effect around the player; its circle is the magnet's reach.
		UISprite boost = At(Sprite("boost", go, "scudo_attivo1").gameObject, 25, 129).GetComponent<UISprite>();
		boost.enabled = false;
		boost.gameObject.tag = "MagneteCollider";
		player.boostAnim = boost.gameObject.AddComponent<UISpriteAnimation>();
		player.boostAnim.namePrefix = "scudo_attivo";
		player.boostAnim.loop = false;
		player.boostAnim.enabled = false;
		TweenAlpha fade = boost.gameObject.AddComponent<TweenAlpha>();
		fade.duration = 3f;
		fade.enabled = false;
		CircleCollider2D magnet = boost.gameObject.AddComponent<CircleCollider2D>();
		magnet.radius = 500;
		magnet.isTrigger = true;
		magnet.enabled = false;
		player.boost = boost;

		player.wasabiAnimation = At(Sprite("wasabiAnimation", go, "wasabi_effect1").gameObject, 1, 93);
		player.wasabiAnimation.AddComponent<UISpriteAnimation>().namePrefix = "wasabi_effect";
		player.wasabiAnimation.SetActive(false);

		m.flashCoin = At(Sprite("flashCoin", go, "flash_moneta").gameObject, 7, 106);
		m.flashCoin.SetActive(false);
		return go;
	}

	// A cup: the collider is its rim (what the falling player lands on).
	static GameObject CupPrefab() {
		GameObject go = Sprite("Tazza", null, "tazza-normale1").gameObject;
		go.tag = "Block";
		go.GetComponent<UISprite>().width = 370;
		go.GetComponent<UISprite>().height = 153;
		UISpriteAnimation anim = go.AddComponent<UISpriteAnimation>();
		anim.namePrefix = "tazza-normale";
		anim.loop = false;
		anim.framesPerSecond = 15;
		Box(go, 280, 40, 50, false);
		go.AddComponent<AbstractCup>();
		Engine.MakePrefab(go);
		return go;
	}

	static GameObject CoinPrefab() {
		GameObject go = Sprite("Moneta", null, "moneta1").gameObject;
		go.tag = "Coin";
		UISpriteAnimation anim = go.AddComponent<UISpriteAnimation>();
		anim.namePrefix = "moneta";
		anim.framesPerSecond = 10;
		Box(go, 100, 100, 0, true);
		Sound(go, "coin");
		go.AddComponent<Coin>();
		Engine.MakePrefab(go);
		return go;
	}

	// Chopsticks rising from below: the collider is their tips.
	static GameObject StickPrefab() {
		GameObject go = Sprite("Bacchette", null, "bacchette1").gameObject;
		go.tag = "Bacchette";
		go.GetComponent<UISprite>().width = 150;
		go.GetComponent<UISprite>().height = 1000;
		UISpriteAnimation anim = go.AddComponent<UISpriteAnimation>();
		anim.namePrefix = "bacchette";
		anim.framesPerSecond = 10;
		Box(go, 120, 100, 200, true);
		go.AddComponent<Sticks>();
		Engine.MakePrefab(go);
		return go;
	}

	// A background tile (or divider): BackgroundPrefab sizes its texture and collider by its type.
	static GameObject TilePrefab() {
		GameObject go = Obj("Sfondo");
		go.tag = "Background";
		UITexture texture = go.AddComponent<UITexture>();
		texture.width = 1728;
		texture.height = 2560;
		Box(go, 1728, 2560, 0, true);
		go.AddComponent<BackgroundPrefab>();
		Engine.MakePrefab(go);
		return go;
	}

	static void Detector(string name, GameObject parent, GameplayManager m, float y, float height) {
		GameObject go = At(Obj(name, parent), 0, y);
		go.tag = name;
		Box(go, 4000, height, 0, true);
		go.AddComponent<CollisionDetection>().gameplayManager = m;
	}

	static BoxCollider2D Box(GameObject go, float width, float height, float centerY, bool trigger) {
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.center = new Vector2(0, centerY);
		box.isTrigger = trigger;
		return box;
	}
}
