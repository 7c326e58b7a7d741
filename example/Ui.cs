// Scene-building helpers for the host's scene setups: what the scene files would hold (objects, widgets, buttons wired to a script's method).
using System.Collections.Generic;
using UnityEngine;

public static class Ui {
	public static GameObject Obj(string name, GameObject parent = null) {
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		return go;
	}

	public static GameObject At(GameObject go, float x, float y) {
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static UISprite Sprite(string name, GameObject parent, string spriteName) {
		UISprite s = Obj(name, parent).AddComponent<UISprite>();
		s.spriteName = spriteName;
		return s;
	}

	public static UILabel Label(string name, GameObject parent, string text = "") {
		UILabel l = Obj(name, parent).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	// A button: sprite, collider, click handler, and the click sound every button of the game plays (AudioButton).
	public static GameObject Button(string name, GameObject parent, MonoBehaviour target, string method, string spriteName = null) {
		GameObject go = Tap(Sprite(name, parent, spriteName ?? name).gameObject, target, method);
		Sound(go, "click");
		return go;
	}

	// The one-shot sound an object plays (AudioButton): a button's click, a coin's ring, the shutter.
	public static void Sound(GameObject go, string clip) {
		AudioButton sound = go.AddComponent<AudioButton>();
		sound.Audio = Clip(clip);
		sound.Volume = 1f;
		sound.tipo = SoundType.OneShot;
		sound.clipType = ClipType.Button;
	}

	// Makes an object tappable: a collider and, when a method is named, a click handler calling it on target.
	public static GameObject Tap(GameObject go, MonoBehaviour target, string method) {
		go.AddComponent<BoxCollider>();
		if (target != null && method != null) {
			UiClick c = go.AddComponent<UiClick>();
			c.target = target;
			c.method = method;
		}
		return go;
	}

	// Re-points a button's click handler (the same button calls another method in this scene).
	public static void Rewire(GameObject button, string method) {
		button.GetComponent<UiClick>().method = method;
	}

	public static AudioClip Clip(string name) {
		AudioClip c = new AudioClip();
		c.name = name;
		return c;
	}

	// Gives every widget under root a GSGameObject with IDs firstID, firstID+1, ... (the layout files address them by ID).
	public static int Layout(GameObject root, int firstID) {
		int id = firstID;
		if (root.GetComponent<UIWidget>() != null)
			root.AddComponent<GSGameObject>().ID = id++;
		for (int i = 0; i < root.transform.childCount; i++)
			id = Layout(root.transform.GetChild(i).gameObject, id);
		return id;
	}

	public static BoxCollider Collider(string name, GameObject parent, bool enabled) {
		BoxCollider c = Obj(name, parent).AddComponent<BoxCollider>();
		c.enabled = enabled;
		return c;
	}

	public static TextAsset Text(string name) {
		return Resources.Load<TextAsset>(name);
	}

	// The UI root of a manager scene (UIRoot + PreloadingScene with the ratio tables) and the fields every AbstractManager reads.
	// The left-menu buttons call the named methods of the manager (null: no handler), missionibtn opens the achievements; sideMenus false leaves out the menus and the lantern (Loading has none).
	public static GameObject ManagerBase(AbstractManager manager, string home = null, string ranking = null, string market = null, bool sideMenus = true) {
		GameObject root = Obj("UI Root");
		root.AddComponent<UIRoot>();
		PreloadingScene pre = root.AddComponent<PreloadingScene>();
		pre.Orientation = OrientationResolution.Vertical;
		pre.DefaultResolution = new List<TextAsset> { Text("Portrait_ScreenRatio"), Text("Landscape_ScreenRatio") };

		GameObject page = Obj("GSLoadingPage", root);
		manager.GSLoadingPage = page;
		manager.loadingBar = new GameObject[8];
		for (int i = 0; i < manager.loadingBar.Length; i++) {
			manager.loadingBar[i] = At(Sprite("loadingBar" + (i + 1), page, "loading_bar").gameObject, -350 + i * 100, -500);
			manager.loadingBar[i].SetActive(false);
		}
		manager.loadingLabel = At(Label("loadingLabel", page).gameObject, 0, -400).GetComponent<UILabel>();
		page.SetActive(false);
		manager.cCollider = Collider("cCollider", root, false);

		if (sideMenus)
			SideMenus(manager, root, home, ranking, market);
		Dialogs(manager, root);
		return root;
	}

	static void SideMenus(AbstractManager manager, GameObject root, string home, string ranking, string market) {
		GameObject lantern = At(Button("lanternaFb", root, manager, "LoginFB", "lanterna-fb1"), 250, 500);
		UISpriteAnimation anim = lantern.AddComponent<UISpriteAnimation>();
		anim.namePrefix = "lanterna-fb";
		anim.loop = true;
		anim.enabled = false;
		manager.lanternaFb = lantern.GetComponent<BoxCollider>();

		manager.impostazionibtn = At(Button("impostazionibtn", root, manager, "MovimentoDestro", "btn_impostazioni"), 450, 850);
		manager.impostazioni = Obj("impostazioni", root);
		manager.fbbtn = Off(Button("fbbtn", manager.impostazioni, manager, "LoginFB", "btn_facebook"), -450);
		manager.noads = Off(Button("noads", manager.impostazioni, manager, "buyNoAds", "btn_noads"), -450);
		GameObject audio = Off(Button("audiobtn", manager.impostazioni, null, null, "btn_audio_attivo"), -450);
		audio.AddComponent<AudioChange>();
		manager.audiobtn = audio;
		manager.google = Off(Button("google", manager.impostazioni, manager, "connectToGameSocial", "btn_google"), -450);

		manager.menu = At(Button("menu", root, manager, "MovimentoSinistro", "btn_menu"), -450, 850);
		manager.menuContenitore = Obj("menuContenitore", root);
		manager.homebtn = Off(Button("homebtn", manager.menuContenitore, manager, home, "btn_home"), 400);
		manager.missionibtn = Off(Button("missionibtn", manager.menuContenitore, manager, "showAchievements", "btn_missioni"), 400);
		manager.marketbtn = Off(Button("marketbtn", manager.menuContenitore, manager, market, "btn_market"), 400);
		manager.classificabtn = Off(Button("classificabtn", manager.menuContenitore, manager, ranking, "btn_classifica"), 400);
	}

	static void Dialogs(AbstractManager manager, GameObject root) {
		ExitPopUp exit = Obj("ExitPopUp", root).AddComponent<ExitPopUp>();
		exit.Bcollider = exit.gameObject.AddComponent<BoxCollider>();
		exit.lblTile = Label("lblTile", exit.gameObject);
		exit.btnConfirmExit = At(Button("btnConfirmExit", exit.gameObject, exit, "Confirm", "btn_si"), -150, -150);
		exit.btnCloseExit = At(Button("btnCloseExit", exit.gameObject, exit, "Close", "btn_no"), 150, -150);
		exit.btnSaveCurrentFileLog = At(Button("btnSaveCurrentFileLog", exit.gameObject, exit, "SaveCurrentFile", "btn_locale"), -150, -150);
		exit.btnSaveFileLogServer = At(Button("btnSaveFileLogServer", exit.gameObject, exit, "SaveFileLogServer", "btn_server"), 150, -150);
		exit.btnConfirmTimeOut = At(Button("btnConfirmTimeOut", exit.gameObject, exit, "ConfirmTimeOut", "btn_ok"), 0, -150);
		manager.Dialog = exit;

		MarketDialog md = Obj("MarketDialog", root).AddComponent<MarketDialog>();
		md.Bcollider = md.gameObject.AddComponent<BoxCollider>();
		md.message = Label("message", md.gameObject);
		md.image = At(Sprite("image", md.gameObject, "").gameObject, 0, 150).GetComponent<UISprite>();
		md.confirm = At(Button("confirm", md.gameObject, md, "Confirm", "btn_si"), -150, -250);
		md.cancel = At(Button("cancel", md.gameObject, md, "Cancel", "btn_no"), 150, -250);
		md.ok = At(Button("ok", md.gameObject, md, "Close", "btn_ok"), 0, -250);
		md.gameObject.SetActive(false);
		manager.marketDialog = md;

		OverwriteDialog od = Obj("OverwriteDialog", root).AddComponent<OverwriteDialog>();
		GameObject o = od.gameObject;
		od.Bcollider = o.AddComponent<BoxCollider>();
		od.Title = At(Label("Title", o).gameObject, 0, 400).GetComponent<UILabel>();
		string[] rows = { "Characters", "Coin", "Shield", "Wasabi", "Magnet", "Jump", "CoinX2", "Cannon" };
		UILabel[] left = new UILabel[rows.Length], right = new UILabel[rows.Length];
		for (int i = 0; i < rows.Length; i++) {
			left[i] = At(Label("L" + rows[i], o).gameObject, -200, 300 - i * 60).GetComponent<UILabel>();
			right[i] = At(Label("R" + rows[i], o).gameObject, 200, 300 - i * 60).GetComponent<UILabel>();
		}
		od.LCharacters = left[0]; od.LCoin = left[1]; od.LShield = left[2]; od.LWasabi = left[3];
		od.LMagnet = left[4]; od.LJump = left[5]; od.LCoinX2 = left[6]; od.LCannon = left[7];
		od.RCharacters = right[0]; od.RCoin = right[1]; od.RShield = right[2]; od.RWasabi = right[3];
		od.RMagnet = right[4]; od.RJump = right[5]; od.RCoinX2 = right[6]; od.RCannon = right[7];
		At(Button("btnKeepLocal", o, od, "SaveCurrentFile", "btn_locale"), -200, -250);
		At(Button("btnKeepServer", o, od, "SaveFileLogServer", "btn_server"), 200, -250);
		o.SetActive(false);
		manager.overwriteDialog = od;
	}

	// A side-menu button parked off screen with its collider off, as the menus expect before they open.
	static GameObject Off(GameObject go, float x) {
		go.GetComponent<BoxCollider>().enabled = false;
		return At(go, x, 850);
	}
}

// The click handler of a button (as NGUI's UIButton's On Click list): calls the target's public method.
public class UiClick : MonoBehaviour {
	public MonoBehaviour target;
	public string method;

	public void OnClick() {
		if (target == null)
			return;
		System.Reflection.MethodInfo m = target.GetType().GetMethod(method, System.Type.EmptyTypes);
		((System.Action)System.Delegate.CreateDelegate(typeof(System.Action), target, m))();
	}
}
