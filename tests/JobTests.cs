// One short test a job, each through the game's start and the typed commands, asserting what the person sees or what is saved.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

/// <summary>
/// Joins the harness collection, so xUnit runs these tests one after another rather than in
/// parallel, since they all share Core.Instance, PlayerPrefs and the data files.
/// </summary>
[Collection(Harness.Name)]
public class JobTests : Harness {
	/// <summary>
	/// Reads Core.Instance.utente on each access, so after Restart it gives the user loaded by the
	/// new start, not the one from before.
	/// </summary>
	static User Me { get { return Core.Instance.utente; } }

	// Offline start, shutter opened.
	void StartOffline() {
		Begin();
		Assert.True(InScene("Start"));
		Run("wait 3");
	}

	[Fact]
	public void StartUpOffline_FirstSaveHoldsOneCharacterAndTheCannon_SecondStartReadsIt() {
		StartOffline();
		// SaveFile gives the saved game as parsed JSON, where whole numbers come back as long, so
		// the asserts compare with 1L and 0L.
		Dictionary<string, object> first = SaveFile();
		var character = (Dictionary<string, object>)Assert.Single((List<object>)first["Characters"]);
		Assert.Equal("sushi_normale", character["Name"]);
		var boost = (Dictionary<string, object>)Assert.Single((List<object>)first["Boosts"]);
		Assert.Equal("cannon", boost["Name"]);
		Assert.Equal(1L, boost["LevelUnlocked"]);

		// The second start must accept the first save: no "refused" line is printed, and the
		// Filelog value read back is the one written before.
		Restart();
		Assert.True(InScene("Start"));
		Assert.False(Printed("refused"));
		Assert.Equal(first["Filelog"], SaveFile()["Filelog"]);
		Assert.Single(Me.listaCharacter);
		Assert.Equal(1, Me.listaBoost.getLevelByTipoBoost(TipoBoost.Cannon));
	}

	[Fact]
	public void StartScreen_ArrowsWrapBothWays_PlayOpensGameplayWithTheChosenCharacter() {
		StartOffline();
		// Adds market characters 1 and 2 and reloads Start so the picker has three to page
		// through. The arrows below show the order sushi_normale, sushi_cappello, sushi_ninja, and
		// a left step from the first wraps to the last.
		Me.listaCharacter.Add(new ItemCharacter(Core.Instance.market.characters[1]));
		Me.listaCharacter.Add(new ItemCharacter(Core.Instance.market.characters[2]));
		Run("load Start");
		Assert.Equal("sushi_normale_player", SpriteOf("GSCharacterChoosen"));
		Run("click ArrowSx");
		Assert.Equal("sushi_ninja_player", SpriteOf("GSCharacterChoosen"));
		Run("click ArrowDx");
		Assert.Equal("sushi_normale_player", SpriteOf("GSCharacterChoosen"));
		Run("click ArrowDx");
		Assert.Equal("sushi_cappello_player", SpriteOf("GSCharacterChoosen"));

		// Play stores the picked name in CharacterChoose, and the Gameplay player sprite carries
		// that name.
		Run("click btnPartitaSingola");
		Assert.True(InScene("Gameplay"));
		Assert.Equal("sushi_cappello", Me.CharacterChoose);
		Assert.Contains("sushi_cappello", SpriteOf("Player"));
	}

	[Fact]
	public void DailyBonus_WhenOffered_CreditsItsRewardOnce() {
		Begin(online: true);
		Assert.True(InScene("Start"));
		// The award button shows only some time after the online start, so RunUntil polls for it.
		// The offered reward is 50 coins.
		Assert.True(RunUntil(() => Shown("btnShowAward")));
		Assert.Equal("50", Text("awardLabel"));
		int money = Me.money;
		// Opening and taking the award adds exactly 50 to the money once the dialog has closed.
		Run("click btnShowAward", "click btnEarnAward");
		Assert.True(RunUntil(() => !Shown("DailyBonus")));
		Assert.Equal(money + 50, Me.money);

		// After a restart the bonus is not offered again, even after four more seconds.
		Restart();
		Assert.True(InScene("Start"));
		Run("wait 4");
		Assert.False(Shown("DailyBonus"));
	}

	[Fact]
	public void SideMenu_FacebookLogoutClearsIt_LoginRegistersAndSyncs() {
		Begin(online: true);
		Assert.True(InScene("Start"));
		// The online start is logged in to Facebook, so the first fbbtn tap logs out. The "false"
		// flag is kept both in PlayerPrefs and in preferences.dat.
		Run("wait 3", "click impostazionibtn", "wait 1", "click fbbtn");
		Assert.False(SPFacebook.instance.IsLoggedIn);
		Assert.Equal("false", PlayerPrefs.GetString("FB"));
		Assert.Contains("\"FB\":\"false\"", File.ReadAllText(DataFile("prefs/preferences.dat")));

		GameServer.Start(Url);   // a server that does not know the user yet
		Run("click fbbtn");
		// Login and registration finish in the background, so RunUntil waits for the flag to turn
		// true and for the loading page to go.
		Assert.True(RunUntil(() => PlayerPrefs.GetString("FB") == "true" && !Shown("GSLoadingPage")));
		Assert.True(SPFacebook.instance.IsLoggedIn);
		Assert.Equal("100000000000001", Me.ID);
		using HttpClient http = new HttpClient();
		// A non-empty JuSAPIUserID in the server's record shows that the login registered the user
		// there.
		Assert.DoesNotContain("\"JuSAPIUserID\":\"\"", http.GetStringAsync(Url + "User?FBID=100000000000001").Result);
		Assert.False(Shown("OverwriteDialog"));
	}

	[Fact]
	public void SideMenu_FacebookLogoutAndLoginTwice_LogsInOnceEachTime() {
		Begin(online: true);
		Assert.True(InScene("Start"));
		Run("wait 3", "click impostazionibtn", "wait 1");
		for (int i = 0; i < 2; i++) {
			// Clearing the log each round makes Assert.Single count only that round: one tap logs
			// out, one logs in, and exactly one "logged in" line must follow.
			Engine.Log.Clear();
			Run("click fbbtn", "click fbbtn");
			Assert.True(RunUntil(() => PlayerPrefs.GetString("FB") == "true" && !Shown("GSLoadingPage")));
			// The extra second gives a second login line time to appear before the count is taken.
			Run("wait 1");
			Assert.Single(Engine.Log, l => l.StartsWith("Facebook: logged in"));
		}
	}

	// The tap found no session and Facebook's init restored one: its data are loaded, not logged out.
	[Fact]
	public void SideMenu_FacebookSessionRestoredByInit_IsLoaded() {
		Begin(online: true);
		Assert.True(InScene("Start"));
		StartManager manager = Find<StartManager>();
		// Calls the init callback directly, as Facebook's init would when it restores a session,
		// then waits for the manager's richiesta field to reach RequestSequence.Fine.
		manager.FBInitiated();
		Assert.True(RunUntil(() => (RequestSequence)Get(manager, "richiesta") == RequestSequence.Fine && !Shown("GSLoadingPage")));
		Assert.True(SPFacebook.instance.IsLoggedIn);
	}

	[Fact]
	public void SideMenu_AudioSwitch_IsKeptAfterARestart() {
		StartOffline();
		// One tap turns audio off, and both AudioSet and the button sprite show it.
		Run("click impostazionibtn", "wait 1", "click audiobtn");
		Assert.False(Core.Instance.AudioSet);
		Assert.Equal("btn_audio_disat", SpriteOf("audiobtn"));

		// The setting survives a restart: the button comes up disabled and the menu music is not
		// played.
		Restart();
		Assert.True(InScene("Start"));
		Run("wait 3");
		Assert.False(Core.Instance.AudioSet);
		Assert.Equal("btn_audio_disat", SpriteOf("audiobtn"));
		Assert.False(Printed("sound: menu_music"));

		// Turned on again, the buttons that woke up silent play their sound.
		Run("click impostazionibtn", "wait 1", "click audiobtn");
		// Clearing the log first means the click sound checked next can only come from this tap.
		Engine.Log.Clear();
		Run("click impostazionibtn");
		Assert.True(Printed("sound: click"));
	}

	[Fact]
	public void ChoosePlayer_PagesAndPlays() {
		StartOffline();
		// With character 3 added the list holds two. ArrowDx goes from sushi_normale to
		// oni_cappello, then wraps back to sushi_normale, and ArrowSx wraps to oni_cappello again.
		Me.listaCharacter.Add(new ItemCharacter(Core.Instance.market.characters[3]));
		Run("load ChoosePlayer");
		Assert.True(Shown("ArrowDx"));
		Run("click ArrowDx");
		Assert.Equal("oni_cappello_player", SpriteOf("GSCharacterChoosen"));
		Run("click ArrowDx");
		Assert.Equal("sushi_normale_player", SpriteOf("GSCharacterChoosen"));
		Run("click ArrowSx");
		Assert.Equal("oni_cappello_player", SpriteOf("GSCharacterChoosen"));
		Run("click GSPlay");
		Assert.True(InScene("Gameplay"));
		Assert.Equal("oni_cappello", Me.CharacterChoose);
	}

	// The state a run leaves when the player falls: its score, the local ranking to update, Gameplay as the page.
	static void RunEnded(int score) {
		// These are the values Classifica reads when it opens after a run.
		Me.Score = score;
		Core.Instance.setLocalScore = true;
		Core.Instance.paginaCorrente = PageScene.Gameplay;
	}

	[Fact]
	public void GameOver_ShowsTheScore_RetryPlaysAgain_HomeGoesToStart() {
		StartOffline();
		RunEnded(321);
		// Classifica records 321 in the local table first. Its back button then leads to GameOver,
		// which on this fresh start shows 321 as both the score and the high score.
		Run("load Classifica");
		Assert.True(RunUntil(() => Text("score", 1) != ""));
		Run("click btnBack");
		Assert.True(InScene("GameOver"));
		Assert.Equal("321 m", Text("lblScore"));
		Assert.Equal("321 m", Text("lblHighScore"));
		Assert.Equal("Retry", Text("lblStart"));
		Run("click btnRetry");
		Assert.True(InScene("Gameplay"));
		Run("load GameOver", "click btnHome");
		Assert.True(InScene("Start"));
	}

	[Fact]
	public void Ranking_LocalTopTen_KeepsItsOrderWithANewScore() {
		StartOffline();
		// Seeds the local top ten as Score0 to Score9 with the values 100, 90, and so on down to
		// 10.
		for (int i = 0; i < 10; i++)
			PlayerPrefs.SetInt("Score" + i, 100 - 10 * i);
		// A run of 55 falls between 60 and 50, so it takes sixth place, the rows after it move
		// down one, and 10 drops out of the ten.
		RunEnded(55);
		Run("load Classifica");
		Assert.True(RunUntil(() => Text("score", 1) != ""));
		string[] rows = Enumerable.Range(1, 10).Select(n => Text("score", n)).ToArray();
		Assert.Equal(new[] { "100", "90", "80", "70", "60", "55", "50", "40", "30", "20" }, rows);
		Assert.Equal("6", Text("rank", 6));
	}

	void OpenShop(int money) {
		StartOffline();
		// Money is set before the shop opens so the shop starts from that amount.
		Me.money = money;
		Run("click menu", "wait 1", "click marketbtn");
		Assert.True(InScene("Market"));
	}

	[Fact]
	public void Shop_BoostBoughtWithCoins_GoesUpALevel_TakesItsPrice_IsSaved() {
		OpenShop(700);
		// The first buy row is the wasabi boost. Its first level costs 500, so 700 leaves 200, and
		// the next level is then priced at 1500.
		Assert.Equal("500", Text("levelPrice", 1));
		Run("click buyButton#1", "click confirm");
		Assert.Equal(200, Me.money);
		Assert.Equal("200", Text("totalMoney"));
		Assert.Equal(1, Me.listaBoost.getLevelByTipoBoost(TipoBoost.Wasabi));
		Assert.Equal("1500", Text("levelPrice", 1));

		// The restart shows that the purchase was written to the save.
		Restart();
		Assert.True(InScene("Start"));
		Assert.Equal(200, Me.money);
		Assert.Equal(1, Me.listaBoost.getLevelByTipoBoost(TipoBoost.Wasabi));
	}

	[Fact]
	public void Shop_ShortOfCoins_ThePromptShowsAndLeadsToTheCoins() {
		OpenShop(100);
		// 100 coins are short of the 500 price: the prompt shows, nothing is taken or granted, and
		// confirming it opens the coins page.
		Run("click buyButton#1", "click confirm");
		Assert.Equal("You do not have enough coins. Do you want to buy more?", Text("message"));
		Assert.Equal(100, Me.money);
		Assert.False(Me.listaBoost.getTipoBoost(TipoBoost.Wasabi));
		Run("click confirm");
		Assert.False(Shown("MarketDialog"));
		Assert.Equal("tazza_monete_market", SpriteOf("picture"));
	}

	[Fact]
	public void Shop_StorePurchase_IsRefused() {
		OpenShop(100);
		// The coin tab's first pack goes through the store's billing, which here answers not paid.
		// The game shows the message and keeps the money at 100.
		Run("click btnMoney", "click buyButton#1");
		string printed = Run("click confirm", "wait 0.1");
		Assert.Contains("billing: purchase tazza_monete: not paid", printed);
		Assert.Equal("Purchase not paid.", Text("message"));
		Assert.True(Shown("ok"));
		Assert.Equal(100, Me.money);
	}

	[Fact]
	public void EditedSaveFile_IsRefused() {
		StartOffline();
		// Changes Money in the save so that it no longer matches its check, and the next start
		// refuses the file, keeps 0 coins and writes 0 back.
		File.WriteAllText(DataFile("filelog.dat"), File.ReadAllText(DataFile("filelog.dat")).Replace("\"Money\":0", "\"Money\":99999"));
		Restart();
		Assert.True(InScene("Start"));
		Assert.True(Printed("FileLog: the saved game failed its check and was refused"));
		Assert.Equal(0, Me.money);
		Assert.Equal(0L, SaveFile()["Money"]);
	}

	[Fact]
	public void PreferencesFile_RoundTripsRatedFacebookAndPushId() {
		Begin(online: true);
		Assert.True(InScene("Start"));
		// The online start gives a push id beginning with "push-", and the same id must come back
		// after the restore.
		string cmid = PlayerPrefs.GetString("CMID");
		Assert.StartsWith("push-", cmid);
		Run("load GameOver", "load Start", "wait 3", "click impostazionibtn", "wait 1", "click fbbtn");   // a game played, Facebook logged out
		File.Delete(DataFile("PlayerPrefs.json"));   // the phone's own preferences are lost

		Restart();
		// With PlayerPrefs.json gone, the start restores Rated, FB and CMID from preferences.dat,
		// so InScene is given a longer wait.
		Assert.True(InScene("Start", 20));
		Assert.Equal("No", PlayerPrefs.GetString("Rated"));
		Assert.Equal("false", PlayerPrefs.GetString("FB"));
		Assert.Equal(cmid, PlayerPrefs.GetString("CMID"));
		Assert.False(SPFacebook.instance.IsLoggedIn);
	}

	[Fact]
	public void Layout_SaveThenLoad_RestoresTheObjects() {
		StartOffline();
		string file = DataFile("layout.json");
		// Saves Start's layout, then moves a button, re-skins it and hides another. Loading the
		// file must undo all three changes.
		Run("layout save " + file);
		GameObject play = Obj("btnPartitaSingola"), challenge = Obj("btnSfidaAmico");
		Vector3 at = play.transform.localPosition;
		play.transform.localPosition = new Vector3(11, 22, 0);
		play.GetComponent<UISprite>().spriteName = "moved";
		challenge.SetActive(false);

		Assert.Contains("layout loaded: Start", Run("layout load " + file));
		Assert.Equal(at, play.transform.localPosition);
		Assert.Equal("btn_partita", SpriteOf("btnPartitaSingola"));
		Assert.True(challenge.activeSelf);

		// A label saved while its button is hidden shows again once the button does.
		challenge.SetActive(false);
		Run("layout save " + file, "layout load " + file);
		challenge.SetActive(true);
		Assert.True(Shown("lblSfidaAmico"));
	}

	[Fact]
	public void ScreenRatio_PickedForTheScreenSize_SetsTheRootHeight() {
		// A 768 x 1024 screen is 3:4, so the 3_4 entry is picked. Its 1440 x 1920 size keeps the
		// same ratio (1440 / 1920 = 0.75 = 768 / 1024), and 1920 becomes the UI Root's manual
		// height.
		Begin(width: 768, height: 1024);
		Assert.True(InScene("Start"));
		ScreenSize screen = ResolutionData.Instance.mainScreen;
		Assert.Equal("3_4", screen.aspectRatioS);
		Assert.Equal(1440, screen.width);
		Assert.Equal(1920, Obj("UI Root").GetComponent<UIRoot>().manualHeight);
	}

	[Fact]
	public void Achievements_UnlockedByScore() {
		StartOffline();
		// Signs in to Google Play from the side menu first, so GameOver can report achievements.
		Run("click impostazionibtn", "wait 1", "click google", "wait 0.1");
		Me.Score = 5000;
		// A score of 5000 unlocks ACHIEVEMENT_3 but not ACHIEVEMENT_4.
		string printed = Run("load GameOver");
		Assert.Contains("achievement unlocked: " + Core.ACHIEVEMENT_3, printed);
		Assert.DoesNotContain("achievement unlocked: " + Core.ACHIEVEMENT_4, printed);
		// The left menu's missions button opens the list.
		Assert.Contains("Google Play achievements: " + Core.ACHIEVEMENT_1 + ", " + Core.ACHIEVEMENT_2 + ", " + Core.ACHIEVEMENT_3,
			Run("click menu", "wait 1", "click missionibtn"));
	}

	[Fact]
	public void RateUs_PopsUpAfterNineGames() {
		StartOffline();
		// Eight finished games show no rating dialog, but the ninth does. Answering rated then
		// stores "Yes" both in PlayerPrefs and in preferences.dat.
		for (int game = 1; game <= 8; game++)
			Run("load GameOver");
		Assert.False(Printed("dialog: Rate Us"));
		Assert.Contains("dialog: Rate Us", Run("load GameOver"));
		Run("answer rated");
		Assert.Equal("Yes", PlayerPrefs.GetString("Rated"));
		Assert.Contains("\"Rated\":\"Yes\"", File.ReadAllText(DataFile("prefs/preferences.dat")));
	}

	[Fact]
	public void Interstitials_EveryOtherGame_ForAFreeUser() {
		StartOffline();
		// Over five games in a row the interstitial shows after the third and the fifth, and not
		// after the first two or the fourth.
		List<string> shown = Enumerable.Range(1, 5).Select(game => Run("load GameOver", "wait 0.1")).ToList();
		Assert.Equal(new[] { false, false, true, false, true }, shown.Select(p => p.Contains("ad: interstitial shown")));
	}

	[Fact]
	public void PlayedRun_BouncesOnTheBase_CatchesACoin_RevivesWithCoins_CancelShowsTheScoreInClassifica() {
		StartOffline();
		Me.money = 300;   // enough for one revive
		// Starts a run, closes the tutorial, declines the cannon and leans left.
		Run("click btnPartitaSingola", "wait 3", "click tutorial", "click btnNoCannon", "tilt -1");
		Assert.Contains("sound: jump", Run("wait 2"));   // leaning left, past the cups: it bounces on the base
		Assert.Equal("0 m", Text("scoreLabel"));
		Assert.True(Obj("Player").activeSelf);
		Assert.Equal(301, Me.money);   // a coin on the way down

		Run("tilt 0.3");   // leaning right: up a cup, then missing the next ones
		Assert.True(RunUntil(() => Shown("menuExtraLife"), 20, 0));
		// The first revive costs 300 coins, so 301 - 300 leaves 1, and the player is back after
		// the wait.
		Assert.Equal("300", Text("extraLifePriceLabel"));
		Run("click extraLifeButton", "wait 4.5");
		Assert.Equal(1, Me.money);
		Assert.True(Obj("Player").activeSelf);

		Assert.True(RunUntil(() => Shown("menuExtraLife"), 20, 0));
		Assert.Equal("0,89€", Text("extraLifePriceLabel"));   // a second fall: the store only
		// The height shown at the second fall becomes Me.Score, and the ranking's first row ends
		// up showing it.
		string height = Text("scoreLabel");
		Run("click btnNoExtraLife");
		Assert.True(InScene("Classifica"));
		Assert.Equal(height, Me.Score + " m");
		Assert.True(RunUntil(() => Text("score", 1) == Me.Score.ToString()));
	}
}
