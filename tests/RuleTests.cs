// The rules and error paths the jobs rest on, grouped by part, each used as the program joins it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection(Harness.Name)]
public class RuleTests : Harness {
	static object Call(object o, string method, params object[] args) {
		return o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(o, args);
	}

	static ItemBoost Boost(string name, int level) {
		MarketItem m = Core.Instance.market.boosts.First(b => b.name == name);
		ItemBoost b = new ItemBoost();
		b.setItemBoost(m.ID, m.name, m.picImage, level, new ItemBoost(m).tipoboost);
		return b;
	}

	// Starts offline with these boosts owned and opens Gameplay.
	GameplayManager Gameplay(params ItemBoost[] owned) {
		Begin();
		Assert.True(InScene("Start"));
		Core.Instance.utente.listaBoost.AddRange(owned);
		Run("click btnPartitaSingola");
		Assert.True(InScene("Gameplay"));
		return Find<GameplayManager>();
	}

	// ---- Gameplay: boost odds and levels ----

	// Shares in percent of wasabi, magnet, double coins, shield among spawned boosts: wasabi always, each owned boost adds its band.
	[Theory]
	[InlineData("", 100, 0, 0, 0)]
	[InlineData("magnet", 57, 43, 0, 0)]
	[InlineData("shield", 57, 0, 0, 43)]
	[InlineData("magnet coin2", 40, 30, 30, 0)]
	[InlineData("magnet coin2 shield", 31, 23, 23, 23)]
	public void SpawnedBoostsFollowTheOddsOfTheOwnedBoosts(string owned, int wasabi, int magnet, int coins, int shield) {
		GameplayManager m = Gameplay(owned.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(n => Boost(n, 1)).ToArray());
		const int draws = 4000;
		List<TipoBoost> spawned = Enumerable.Range(0, draws).Select(i => (TipoBoost)Call(m, "getBoostToSpawn")).ToList();
		int[] expected = { wasabi, magnet, coins, shield };
		TipoBoost[] types = { TipoBoost.Wasabi, TipoBoost.Magnete, TipoBoost.Monete2, TipoBoost.Scudo };
		for (int i = 0; i < types.Length; i++)
			Assert.InRange(spawned.Count(t => t == types[i]) * 100.0 / draws, expected[i] - 3, expected[i] + 3);
	}

	// Each height band raises the level by one step only from the level below, and sets the cup odds and the stick period.
	[Fact]
	public void LevelRisesOneBandAtATimeAndSetsTheCupRates() {
		GameplayManager m = Gameplay();
		// height -> level, broken cup %, moving cup %, horizontal %, stick period
		int[][] steps = {
			new[] { 5000, 1, 0, 0, 0, 100 }, new[] { 500, 2, 65, 0, 0, 100 }, new[] { 3000, 3, 30, 30, 0, 10 },
			new[] { 5000, 4, 20, 30, 0, 9 }, new[] { 7000, 5, 20, 30, 85, 8 }, new[] { 9000, 6, 20, 60, 85, 8 },
			new[] { 11000, 6, 20, 60, 85, 8 }, new[] { 13000, 7, 20, 60, 85, 6 }, new[] { 15000, 8, 25, 60, 85, 5 },
			new[] { 17000, 9, 25, 60, 65, 5 }, new[] { 19000, 10, 30, 60, 65, 3 }, new[] { 30000, 10, 30, 60, 65, 3 } };
		foreach (int[] s in steps) {
			m.scoreObjectPosition.position = new Vector3(0, -(s[0] + 0.5f) / 54.5f, 0);
			m.updateLevel();
			Assert.Equal(s.Skip(1), new[] { "level", "brokenCupRate", "movingCupRate", "movingHorizontalRate", "stickTimer" }.Select(f => (int)Get(m, f)));
		}
	}

	// A pooled cup that moved before stops moving when it is reused as a broken one.
	[Fact]
	public void PooledMovingCupReusedAsBrokenStandsStill() {
		GameplayManager m = Gameplay();
		Action<string, int> rate = (f, v) => typeof(GameplayManager).GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(m, v);
		rate("brokenCupRate", 0);
		rate("movingCupRate", 100);
		AbstractCup cup = ((GameObject)Call(m, "getPooledObject")).GetComponent<AbstractCup>();
		Assert.True(cup.muovo);
		rate("brokenCupRate", 100);
		Assert.Same(cup.gameObject, Call(m, "getPooledObject"));
		Assert.False(cup.muovo);
	}

	// ---- the save's lists: merging boosts and characters ----

	// Stored magnet level (0: none), incoming level, from the local file -> found, what is left of the magnet entries.
	[Theory]
	[InlineData(0, 2, true, false, "")]
	[InlineData(1, 2, false, true, "")]
	[InlineData(2, 2, false, true, "2")]
	[InlineData(3, 2, true, true, "")]
	[InlineData(3, 2, false, false, "3")]
	public void BoostReplaceDropsTheStoredEntryWhenTheLevelsDiffer(int stored, int incoming, bool local, bool found, string left) {
		Begin(start: false);
		ListItemBoost list = new ListItemBoost { Boost("shield", 1) };
		if (stored > 0) list.Add(Boost("magnet", stored));
		Assert.Equal(found, list.Replace(Boost("magnet", incoming), local));
		Assert.Equal(left, string.Concat(list.Where(b => b.name == "magnet").Select(b => b.LevelUnlocked)));
		Assert.Contains(list, b => b.name == "shield");
	}

	[Theory]
	[InlineData(0, false, 0)]
	[InlineData(1, true, 1)]
	[InlineData(2, true, 1)]
	public void CharacterReplaceKeepsOneEntry(int copies, bool found, int left) {
		Begin(start: false);
		ListItemCharacter list = new ListItemCharacter();
		for (int i = 0; i < copies; i++)
			list.Add(new ItemCharacter(Core.Instance.market.characters[1]));
		list.Add(new ItemCharacter(Core.Instance.market.characters[0]));
		Assert.Equal(found, list.Replace(new ItemCharacter(Core.Instance.market.characters[1])));
		Assert.Equal(left, list.Count(c => c.ID == 1));
		Assert.Contains(list, c => c.ID == 0);
	}

	// Keeping the server's save: a boost the server holds at a level as high or higher replaces the local one, a lower one does not;
	// new boosts and characters are added, owned characters are not doubled, an empty FBID keeps the user's.
	[Fact]
	public void ServerSaveMergesIntoTheUser() {
		Begin(start: false);
		User u = Core.Instance.utente;
		u.ID = "123";
		u.TimeStamp = FileLog.Instance.GetTimeStamp();
		u.listaBoost.AddRange(new[] { Boost("magnet", 2), Boost("shield", 3), Boost("wasabi", 1) });
		u.listaCharacter.Add(new ItemCharacter(Core.Instance.market.characters[0]));
		string save = "{\"Money\":50,\"Iter\":\"7\",\"FBID\":\"\",\"Boosts\":[" +
			"{\"ID\":1,\"Name\":\"magnet\",\"IconName\":\"calamita\",\"LevelUnlocked\":3},{\"ID\":2,\"Name\":\"shield\",\"IconName\":\"scudo\",\"LevelUnlocked\":1}," +
			"{\"ID\":0,\"Name\":\"wasabi\",\"IconName\":\"wasabi\",\"LevelUnlocked\":1},{\"ID\":4,\"Name\":\"jump2\",\"IconName\":\"jumpx2\",\"LevelUnlocked\":1}]," +
			"\"Characters\":[{\"ID\":0,\"Name\":\"sushi_normale\",\"IconName\":\"sushi_normale\"},{\"ID\":2,\"Name\":\"sushi_ninja\",\"IconName\":\"sushi_ninja\"}]}";
		FileLog.Instance.SceltaFileLog(save, false);
		Assert.Equal(new[] { 3, 3, 1, 1 }, new[] { TipoBoost.Magnete, TipoBoost.Scudo, TipoBoost.Wasabi, TipoBoost.SaltoX2 }.Select(u.listaBoost.getLevelByTipoBoost));
		Assert.Equal(4, u.listaBoost.Count);
		Assert.Equal(new[] { "sushi_normale", "sushi_ninja" }, u.listaCharacter.Select(c => c.name));
		Assert.Equal(50, u.money);
		Assert.Equal("123", u.ID);
		Assert.Equal(8, FileLog.Instance._incremento);
	}

	// ---- challenges: the server's rows and the panel each row shows ----

	ChallengeManager ChallengeScene(string row) {
		Begin();
		Assert.True(InScene("Start"));
		Run("load Challenge");
		ChallengeManager m = Find<ChallengeManager>();
		Core.Instance.utente.DeserializeChallenges("{\"Challenges\":[{\"FBID\":\"7\",\"Username\":\"Marco Bianchi\",\"Avatar\":\"\"," + row + "}]}");
		return m;
	}

	[Theory]
	[InlineData("\"Status\":\"pending\",\"Role\":\"challenger\",\"View\":\"WonChallenger\"", "pending", false, 3, 1)]
	[InlineData("\"Status\":null,\"Role\":\"challenged\",\"View\":\"WonChallenged\"", "none", true, 1, 3)]
	public void ChallengeRowsReadRoleAndViewFromTheServer(string fields, string status, bool received, int won, int lost) {
		ChallengeScene(fields + ",\"WonChallenger\":3,\"WonChallenged\":1,\"Score\":700,\"OpponentScore\":300,\"Prize\":100,\"ChallengeID\":\"9\"");
		Challenge c = Core.Instance.utente.listaChallenges.Single();
		Assert.Equal((status, received, won, lost), (c.challStatus, c.isReceived, c.wonChall, c.lostChall));
		Assert.Equal((700, 300, 100, "9"), (c.userScore, c.challScore, c.userPrize, c.idChall));
	}

	// Status, role, prize (-1: collected), scores -> the panels and buttons shown, and the status label.
	[Theory]
	[InlineData("none", "challenger", 0, 0, 0, "storico | ")]
	[InlineData("pending", "challenged", 0, 0, 0, "ricevuta | ")]
	[InlineData("pending", "challenger", 0, 0, 0, "pending | ")]
	[InlineData("accepted", "challenged", 0, 0, 0, "corri | ")]
	[InlineData("accepted", "challenger", 0, 0, 0, "pending | It is your opponent's turn.")]
	[InlineData("ongoing", "challenged", 0, 0, 0, "pending | It is your opponent's turn.")]
	[InlineData("done", "challenger", -1, 700, 300, "pending | Wait")]
	[InlineData("done", "challenger", 100, 700, 300, "terminata riscatta condividi | Victory!")]
	[InlineData("done", "challenged", 50, 300, 300, "terminata riscatta | Draw")]
	[InlineData("done", "challenged", 0, 100, 300, "terminata eliminaSfida | Defeat")]
	[InlineData("refused", "challenger", 0, 0, 0, " | ")]
	public void ChallengeRowShowsThePanelOfItsStatus(string status, string role, int prize, int score, int opponent, string shown) {
		ChallengeManager m = ChallengeScene("\"Status\":\"" + status + "\",\"Role\":\"" + role + "\",\"View\":\"WonChallenger\",\"Prize\":" + prize +
			",\"Score\":" + score + ",\"OpponentScore\":" + opponent);
		m.StartCoroutine(m.Populate());
		Run("wait 0.1");
		ChallengePrefab row = Find<ChallengePrefab>();
		string[] parts = { "storico", "terminata", "ricevuta", "corri", "pending", "riscatta", "eliminaSfida", "condividi" };
		string active = string.Join(" ", parts.Where(p => ((GameObject)Get(row, p)).activeSelf));
		string label = row.terminata.activeSelf ? row.tChallStatus.text : row.pending.activeSelf ? row.pChallStatus.text : "";
		Assert.Equal(shown, active + " | " + label);
	}

	// ---- layouts: the JSON shapes of Risoluzione, Scena, Oggetto, Componente ----

	// A component keeps through a save and load only the fields its kind writes.
	[Theory]
	[InlineData("UILabel", "UILabel  1 2 3 0 0 0,0 0,0")]
	[InlineData("UISprite", "UISprite s 0 2 3 0 0 0,0 0,0")]
	[InlineData("UIWidget", "UIWidget  0 2 3 0 0 0,0 0,0")]
	[InlineData("UIGrid", "UIGrid  0 0 0 4 5 0,0 0,0")]
	[InlineData("UIPanel", "UIPanel  0 0 0 0 0 6,7 8,9.5")]
	[InlineData("BoxCollider2D", "BoxCollider2D  0 0 0 0 0 6,7 8,9.5")]
	[InlineData("UITexture", "UITexture  0 0 0 0 0 0,0 0,0")]
	public void LayoutRoundTripKeepsTheFieldsOfEachComponentKind(string kind, string kept) {
		Risoluzione r = new Risoluzione { risoluzione = "9_16" };
		Scena scena = new Scena { Name = "Start" };
		Oggetto o = new Oggetto { ID = 10, Name = "btn", Position = new Vector3(1.5f, -2, 3), isActive = true };
		o.Componenti.Add(new Componente { Name = kind, SpriteName = "s", fontSize = 1, Width = 2, Height = 3, cellWidth = 4, cellHeight = 5, Size = new Vector2(6, 7), Center = new Vector2(8, 9.5f) });
		scena.Oggetti.Add(o);
		r.Scene.Add(scena);
		Risoluzione back = new Risoluzione();
		back.Deserialize(System.Text.Encoding.UTF8.GetString(r.SerializeToEditorMode()));
		Oggetto b = back.Scene.Single().Oggetti.Single();
		Assert.Equal(("9_16", "Start", 10, "btn", new Vector3(1.5f, -2, 3), true), (back.risoluzione, back.Scene[0].Name, b.ID, b.Name, b.Position, b.isActive));
		Componente c = b.Componenti.Single();
		Assert.Equal(kept, FormattableString.Invariant($"{c.Name} {c.SpriteName} {c.fontSize} {c.Width} {c.Height} {c.cellWidth} {c.cellHeight} {c.Size.x},{c.Size.y} {c.Center.x},{c.Center.y}"));
	}

	// Saving into a file of another ratio starts it anew: its scenes are not kept under this screen's ratio.
	[Fact]
	public void LayoutSaveIntoAnotherRatiosFileKeepsOnlyThisRatiosScenes() {
		Begin(width: 768, height: 1024);
		Assert.True(InScene("Start"));
		string file = DataFile("layout.json");
		System.IO.File.WriteAllText(file, "{\"Risoluzione\":\"9_16\",\"Scene\":[{\"Scena\":\"Market\",\"Oggetti\":[]}]}");
		Run("layout save " + file);
		Risoluzione r = new Risoluzione();
		r.Deserialize(System.IO.File.ReadAllText(file));
		Assert.Equal(("3_4", "Start"), (r.risoluzione, r.Scene.Single().Name));
	}

	// ---- screens: the ratio of a screen size ----

	// The long side over the short one, whatever the orientation; the nearest ratio of the table.
	[Theory]
	[InlineData(1280, 720, "9_16")]
	[InlineData(1000, 1720, "10_17")]
	public void ScreenRatioIsTheNearestOfTheTable(int width, int height, string ratio) {
		Begin();
		Assert.True(InScene("Start"));
		Assert.Equal(ratio, ScreenResolution.getRatio(width, height));
	}

	// ---- shop: the confirm dialog and the rows ----

	GameObject Market(int magnetLevel, int money) {
		Begin();
		Assert.True(InScene("Start"));
		if (magnetLevel > 0) Core.Instance.utente.listaBoost.Add(Boost("magnet", magnetLevel));
		Core.Instance.utente.money = money;
		Run("load Market");
		return Engine.Objects().Select(g => g.GetComponent<PurchasePrefab>()).First(p => p != null && p.item.name == "magnet").gameObject;
	}

	// The price is that of the level after the current one; coins equal to it are enough.
	[Fact]
	public void MarketConfirmChargesTheNextLevelsPriceAndRaisesTheLevel() {
		PurchasePrefab row = Market(2, 3000).GetComponent<PurchasePrefab>();
		Run("click buyButton#2", "click confirm");
		Assert.Equal(0, Core.Instance.utente.money);
		Assert.Equal(3, Core.Instance.utente.listaBoost.getLevelByTipoBoost(TipoBoost.Magnete));
		Assert.Equal("0", Obj("totalMoney").GetComponent<UILabel>().text);
		Assert.True(row.lev3.activeSelf);
		Assert.False(row.buyButton.activeSelf);
	}

	// Level -> the marks, lock and buy button shown, and the price of the next level.
	[Theory]
	[InlineData(0, "locked buyButton 500")]
	[InlineData(1, "buyButton 1500")]
	[InlineData(2, "lev2 buyButton 3000")]
	[InlineData(3, "lev2 lev3 ")]
	public void ShopRowShowsTheLevelMarks(int level, string shown) {
		PurchasePrefab row = Market(level, 0).GetComponent<PurchasePrefab>();
		string[] parts = { "lev2", "lev3", "locked", "buyButton" };
		Assert.Equal(shown, string.Join(" ", parts.Where(p => ((GameObject)Get(row, p)).activeSelf).Append(row.levelPrice.text)));
	}

	// ---- no connection: status 1000 when the server does not answer ----

	[Fact]
	public void DailyBonusWithoutAnswerOffersRetryAndCreditsNothing() {
		Begin(online: true);
		Assert.True(InScene("Start"));
		Assert.True(RunUntil(() => Obj("DailyBonus").activeSelf));
		GameServer.Stop();
		Run("click btnShowAward", "click btnEarnAward");
		Assert.True(RunUntil(() => Obj("btnRetryAward").activeInHierarchy));
		Assert.Equal(0, Core.Instance.utente.money);
		Assert.NotEqual("True", PlayerPrefs.GetString("BonusCollected"));
	}

	[Fact]
	public void ChallengeNotSentWithoutAnswerOffersRetry() {
		Begin(online: true, seed: "[{\"FBID\":\"100000000000002\",\"Username\":\"Marco Bianchi\",\"Friends\":[\"100000000000001\"]}]");
		Assert.True(InScene("Start"));
		Run("click btnSfidaAmico");
		Assert.True(RunUntil(() => Obj("btnSfida") != null));
		Run("click btnSfida");
		GameServer.Stop();
		Run("click confermaSfida");
		Assert.True(RunUntil(() => Obj("riprovaSfida").activeSelf));
		Assert.False(Obj("confermaSfida").activeSelf);
		Assert.Equal("No connection. Try again later.", Obj("sfidalbl").GetComponent<UILabel>().text);
		Assert.Equal("Challenge", Engine.SceneName);
	}

	[Fact]
	public void FacebookLoginFromTheMenuWithoutServerShowsNoConnection() {
		Begin();
		Assert.True(InScene("Start"));
		Run("click impostazionibtn", "wait 1", "click fbbtn");
		Assert.True(RunUntil(() => Obj("ExitPopUp").activeSelf));
		Assert.Equal("No connection. Try again later.", Obj("lblTile").GetComponent<UILabel>().text);
		Assert.True(Obj("btnConfirmTimeOut").activeSelf);
		Assert.Equal("btn_no_facebook", Obj("fbbtn").GetComponent<UISprite>().spriteName);
		Assert.False(Obj("GSLoadingPage").activeSelf);
	}
}
