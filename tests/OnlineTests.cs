// The online jobs, each through the game's start and the typed commands, with the game server on loopback.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using MiniJSON;
using UnityEngine;
using Xunit;

[Collection(Harness.Name)]
public class OnlineTests : Harness {
	const string Me = "100000000000001", Marco = "100000000000002", Giulia = "100000000000003";
	const string Friends = "[{\"FBID\":\"" + Marco + "\",\"Username\":\"Marco Bianchi\",\"Score\":250,\"Friends\":[\"" + Me + "\"]}," +
		"{\"FBID\":\"" + Giulia + "\",\"Username\":\"Giulia Verdi\",\"Score\":500,\"Friends\":[\"" + Me + "\"]}]";
	static readonly HttpClient http = new HttpClient();

	// What another phone (or a probe) gets from the server: the answer's JSON object.
	static Dictionary<string, object> Api(string call, string body = null) {
		HttpResponseMessage r = body == null ? http.GetAsync(Url + call).Result
			: http.PostAsync(Url + call, new StringContent(body, Encoding.UTF8, "application/json")).Result;
		return Json.Deserialize(r.Content.ReadAsStringAsync().Result) as Dictionary<string, object>;
	}

	static List<Dictionary<string, object>> ChallengesOf(string fbid) {
		return ((List<object>)Api("challenges?FBID=" + fbid)["Challenges"]).Cast<Dictionary<string, object>>().ToList();
	}

	[Fact]
	public void StartUpOnlineRegistersTheUserSendsInstalledFriendsAndReadsTheDailyEntry() {
		Begin(online: true, seed: Friends);
		Assert.True(InScene("Start"));
		Assert.Equal("http://pictures.example/" + Me + ".png", Api("User?FBID=" + Me)["Avatar"]);
		Assert.Equal(Api("User?FBID=" + Me)["JuSAPIUserID"], Core.Instance.utente.IDJusAPI);
		// Only the friend who has the game installed is sent, though the server knows both.
		Assert.Equal(new[] { Marco }, ChallengesOf(Me).Select(c => c["FBID"]));
		Assert.Equal(1, Core.Instance.utente.bonusConsecutiveDays);
		Assert.Equal(50, Core.Instance.utente.bonusReward);
		Assert.True(RunUntil(() => Obj("DailyBonus").activeSelf));
		Assert.Equal("50", Obj("awardLabel").GetComponent<UILabel>().text);
		// The entry was read for the phone's Google Play account.
		Assert.Equal(50L, Api("reward", "{\"IDSocial\":0,\"IDUserSocial\":\"g04711223344556677889\"}")["Reward"]);
	}

	// Registration refused: the account's email and the fallback built from its name are both taken by other players
	// (clash), or the server answers another error (an account without id); the error dialog leads on to the game.
	[Theory]
	[InlineData(true, "This email is already in use.")]
	[InlineData(false, "The server did not understand the request.")]
	public void RegistrationRefusedAtStartUpShowsTheErrorAndStartsTheGame(bool clash, string shown) {
		Begin(online: true, facebookId: clash ? Me : "", start: false);
		if (clash) TakeTheEmails();
		Host.Start();
		Assert.True(RunUntil(() => Shown("ExitPopUp")));
		Assert.Equal(shown, Text("lblTile"));
		Run("click btnConfirmTimeOut");
		Assert.True(InScene("Start"));
	}

	[Fact]
	public void RegistrationFromTheMenuWithBothEmailsTakenShowsTheError() {
		Begin(online: true);
		Assert.True(InScene("Start"));
		Run("wait 3", "click impostazionibtn", "wait 1", "click fbbtn");   // logged out
		GameServer.Start(Url);   // a server that does not know the user yet
		TakeTheEmails();
		Run("click fbbtn");
		Assert.True(RunUntil(() => Shown("ExitPopUp")));
		Assert.Equal("This email is already in use.", Text("lblTile"));
		Assert.False(Shown("GSLoadingPage"));
	}

	static void TakeTheEmails() {
		Api("UserRegister", "{\"FBID\":\"9001\",\"email\":\"anna.rossi@mail.example\"}");
		Api("UserRegister", "{\"FBID\":\"9002\",\"email\":\"annarossi@players.example\"}");
	}

	// A server that answers but whose version request gets an error page: the game starts offline.
	[Fact]
	public void VersionAnsweredWithAnErrorPageStartsOffline() {
		Begin(start: false);
		HttpListener server = new HttpListener();
		server.Prefixes.Add(Url);
		server.Start();
		Background(() => {
			while (true) {
				HttpListenerContext c = server.GetContext();
				bool root = c.Request.Url.AbsolutePath == new Uri(Url).AbsolutePath;
				byte[] page = Encoding.ASCII.GetBytes(root ? "" : "<html><body>502 Bad Gateway</body></html>");
				c.Response.StatusCode = root ? 200 : 502;
				c.Response.OutputStream.Write(page, 0, page.Length);
				c.Response.Close();
			}
		});
		try {
			Host.Start();
			Assert.True(InScene("Start"));
			Assert.False(Core.Instance.isConnected);
		} finally {
			server.Close();
		}
	}

	[Fact]
	public void RankingOnlineShowsTheServersRowsAndTheFriendOvertaken() {
		Begin(online: true, seed: Friends);
		Assert.True(InScene("Start"));
		// Coins for the cannon, which launches the player far up; falling back past the cups ends the run.
		Core.Instance.utente.money = 1000;
		Run("click btnPartitaSingola");
		Assert.True(InScene("Gameplay"));
		Run("click tutorial", "click cannonButton", "tilt 1");
		Assert.True(RunUntil(() => Find<GameplayManager>().menuExtraLife.activeSelf, 20, 0));
		Engine.Log.Clear();
		Run("click btnNoExtraLife");
		Assert.True(InScene("Classifica"));
		Assert.True(RunUntil(() => Obj("PopupAmicoSuperato").activeSelf));
		Assert.True(Printed("sound: friend_beaten"));
		RankingManager m = Find<RankingManager>();
		Assert.Equal(new[] { "Anna Rossi", "Marco Bianchi" }, m.ranks.Take(2).Select(r => r.lblname.text));
		Assert.Equal("250", m.ranks[1].score.text);
		Assert.False(m.ranks[2].lblname.gameObject.activeSelf);
	}

	// A server that lost its users answers the friends ranking with an error: the no-connection dialog, then the local top ten.
	[Fact]
	public void RankingOnlineAnsweredWithAnErrorFallsBackToTheLocalRanking() {
		Begin(online: true);
		Assert.True(InScene("Start"));
		GameServer.Start(Url);
		Run("load Classifica");
		Assert.True(RunUntil(() => Shown("btnConfirmTimeOut")));
		Run("click btnConfirmTimeOut");
		Assert.False(Shown("loading"));
		Assert.Equal("tegole-ranking", SpriteOf("tegole"));
		Assert.Equal("0", Text("score", 1));
	}

	// The score is shared once a screen; a second tap on the lantern leaves the screen uncovered.
	[Fact]
	public void GameOverShareTappedAgainLeavesTheScreenUncovered() {
		Begin(online: true);
		Assert.True(InScene("Start"));
		Run("load GameOver", "click lanternaFb");
		Assert.True(Until("Facebook: post"));
		Assert.True(RunUntil(() => !Shown("Collider")));
		Run("click lanternaFb");
		Assert.False(RunUntil(() => Shown("Collider"), 2));
	}

	// The ranking's leaderboard button without a Google Play account: the load fails and says so.
	[Fact]
	public void LeaderboardButtonWithoutGooglePlayShowsTheLoadError() {
		Begin(online: true, googlePlayId: null);
		Run("load Classifica", "click btnLeaderboard");
		Assert.True(RunUntil(() => Printed("dialog: Leader-Boards Loaded error: : Not signed in.")));
	}

	[Fact]
	public void ChallengeCreatedFromTheServersListIsPlayedAndItsScoreReported() {
		Begin(online: true, seed: Friends);
		Assert.True(InScene("Start"));
		Core.Instance.utente.money = 1000;   // for the cannon, as above
		Run("click btnSfidaAmico");
		Assert.True(InScene("Challenge"));
		Assert.True(RunUntil(() => Obj("btnSfida") != null));
		Assert.Equal("Marco B.", Obj("username").GetComponent<UILabel>().text);
		Run("click btnSfida");
		Assert.Equal("Send a challenge to Marco Bianchi", Obj("sfidalbl").GetComponent<UILabel>().text);
		Run("click confermaSfida");
		Assert.True(InScene("Gameplay"));
		Dictionary<string, object> received = ChallengesOf(Marco).Single();
		Assert.Equal(new object[] { Me, "pending", "challenged" }, new[] { received["FBID"], received["Status"], received["Role"] });
		Run("click tutorial", "click cannonButton", "tilt 1");
		Assert.True(RunUntil(() => Find<GameplayManager>().menuExtraLife.activeSelf, 20, 0));
		Run("click btnNoExtraLife");
		Assert.True(InScene("Classifica"));
		Assert.True(RunUntil(() => Convert.ToInt32(ChallengesOf(Marco).Single()["OpponentScore"]) > 0));
		Assert.Equal(Core.Instance.utente.Score, Convert.ToInt32(ChallengesOf(Marco).Single()["OpponentScore"]));
	}

	[Fact]
	public void ChallengeReceivedIsAcceptedStartedAndItsPrizeCollected() {
		Begin(online: true, seed: Friends);
		Assert.True(InScene("Start"));
		string id = (string)Api("newChallenge", "{\"ChallengerFBID\":\"" + Marco + "\",\"ChallengedFBID\":\"" + Me + "\"}")["ChallengeID"];
		Run("click btnSfidaAmico");
		Assert.True(InScene("Challenge"));
		Assert.True(RunUntil(() => Shown("btnAccetta")));
		Run("click btnAccetta");
		Assert.True(RunUntil(() => Obj("corri").activeSelf));
		Assert.Equal("accepted", ChallengesOf(Me).Single()["Status"]);
		Run("click btnCorri");
		Assert.True(InScene("Gameplay"));
		Assert.Equal("ongoing", ChallengesOf(Me).Single()["Status"]);
		// Both runs end (each phone reports its own score), then the list is opened again.
		Api("updateChallenge", "{\"ChallengeID\":\"" + id + "\",\"ChallengerScore\":300}");
		Api("updateChallenge", "{\"ChallengeID\":\"" + id + "\",\"ChallengedScore\":700}");
		Run("load Challenge");
		Assert.True(RunUntil(() => Shown("riscatta")));
		Assert.Equal("Victory!", Obj("tChallStatus").GetComponent<UILabel>().text);
		// The loser collects first; the match then counts once in the winner's record, right after collecting and after a refresh.
		Api("updateChallenge", "{\"ChallengeID\":\"" + id + "\",\"ChallengerCollected\":true}");
		int money = Core.Instance.utente.money;
		Run("click riscatta");
		Assert.True(RunUntil(() => Core.Instance.utente.money == money + 100));
		Assert.True(RunUntil(() => Obj("storico").activeSelf));
		Assert.Equal(-1L, ChallengesOf(Me).Single()["Prize"]);
		Assert.Equal(new[] { "1", "0" }, new[] { Text("sYourLabel"), Text("sFriendLabel") });
		Run("click btnRefresh");
		Assert.True(RunUntil(() => Shown("storico")));
		Assert.Equal(new[] { "1", "0" }, new[] { Text("sYourLabel"), Text("sFriendLabel") });
	}

	// The server is gone when the accepted race is started: the no-connection message shows, with no loading popup over it.
	[Fact]
	public void ChallengeStartWithoutAnswerShowsTheErrorUncovered() {
		Begin(online: true, seed: Friends);
		Assert.True(InScene("Start"));
		Api("newChallenge", "{\"ChallengerFBID\":\"" + Marco + "\",\"ChallengedFBID\":\"" + Me + "\"}");
		Run("click btnSfidaAmico");
		Assert.True(RunUntil(() => Shown("btnAccetta")));
		Run("click btnAccetta");
		Assert.True(RunUntil(() => Obj("corri").activeSelf));
		GameServer.Stop();
		Run("click btnCorri");
		Assert.True(RunUntil(() => Shown("MarketDialog")));
		Assert.Equal("No connection. Try again later.", Text("message"));
		Assert.False(Shown("loadingPopUp"));
		Assert.Equal("Challenge", Engine.SceneName);
	}

	// Another phone of the same account uploads a newer save (more coins, the magnet at level 2, a second character);
	// the next launch finds the two saves different and asks which to keep.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void CloudSaveConflictOpensTheOverwriteDialogAndKeepsTheChosenSave(bool keepLocal) {
		Begin(online: true);
		Assert.True(InScene("Start"));
		Dictionary<string, object> other = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(DataFile("filelog.dat")));
		other["Money"] = 777;
		other["Iter"] = "99";
		((List<object>)other["Boosts"]).Add(new Dictionary<string, object> { ["ID"] = 1, ["Name"] = "magnet", ["IconName"] = "calamita", ["LevelUnlocked"] = 2 });
		((List<object>)other["Characters"]).Add(new Dictionary<string, object> { ["ID"] = 2, ["Name"] = "sushi_ninja", ["IconName"] = "sushi_ninja" });
		Assert.Null(Api("FileLog", Json.Serialize(other)));
		Restart();
		Assert.True(RunUntil(() => Obj("OverwriteDialog") != null && Obj("OverwriteDialog").activeSelf));
		Assert.Equal(new[] { "0", "777", "Lvl. 0", "Lvl. 2" }, new[] { "LCoin", "RCoin", "LMagnet", "RMagnet" }.Select(n => Obj(n).GetComponent<UILabel>().text));
		Run(keepLocal ? "click btnKeepLocal" : "click btnKeepServer");
		Assert.True(InScene("Start"));
		User u = Core.Instance.utente;
		if (keepLocal) {
			Dictionary<string, object> kept = Api("FileLog", "{\"FBID\":\"" + Me + "\"}");
			Assert.Equal(0L, kept["Money"]);
			Assert.True(int.Parse((string)kept["Iter"]) > 99);
		} else {
			Assert.Equal(777, u.money);
			Assert.Equal(2, u.listaBoost.getLevelByTipoBoost(TipoBoost.Magnete));
			Assert.Equal(new[] { "sushi_normale", "sushi_ninja" }, u.listaCharacter.Select(c => c.name));
		}
	}

	// The examples call fixed hosts on the internet; the proxy on loopback answers for them, then once more with the picture later than TimeoutTest's 3 s.
	[Fact]
	public void HttpExamplesThroughALoopbackProxyAndTheViewportRect() {
		Begin(start: false);
		bool late = false;
		lateAnswered = false;
		TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
		proxy.Start();
		Background(() => {
			while (true) {
				TcpClient c = proxy.AcceptTcpClient();
				Background(() => Answer(c, late));
			}
		});
		IWebProxy before = HttpClient.DefaultProxy;
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port + "/");
		try {
			Run("load Examples");
			Assert.True(RunUntil(() => Printed("Stream has finished") && Printed("Success") && Printed("Reply came from server -> Goodbye")));
			Assert.Equal("earth", Engine.Log[Engine.Log.IndexOf("Success") + 1]);
			Assert.Equal(new[] { "Hello", "Hello again!", "Goodbye" }, Engine.Log.Where(l => l.StartsWith("Reply came from server -> ")).Select(l => l.Substring(26)));
			Camera view = Obj("Viewport Camera").GetComponent<Camera>();
			Assert.Equal(new Rect(0.25f, 0.25f, 0.5f, 0.5f), view.rect);
			Assert.Equal(0.5f, view.orthographicSize, 3);

			late = true;
			Engine.Log.Clear();
			Run("load Examples");
			Assert.True(Until("Request timeout"));
			Assert.Matches(@"^Time: (2\.9|3\.)\d*s$", Engine.Log[Engine.Log.IndexOf("Request timeout") - 1]);   // the 3 s timer may end a hair early
			Assert.True(RunUntil(() => lateAnswered));
			Run("wait 0.1");
			Assert.DoesNotContain("earth", Engine.Log);
		} finally {
			HttpClient.DefaultProxy = before;
			proxy.Stop();
		}
	}

	static volatile bool lateAnswered;

	// A proxied GET: the big picture is answered at once (late: after 5 s), the stream is cut short; a websocket (CONNECT, then the upgrade) echoes.
	static void Answer(TcpClient client, bool late) {
		using (client) {
			NetworkStream s = client.GetStream();
			string head = Head(s);
			if (head.StartsWith("CONNECT ")) {
				Write(s, "HTTP/1.1 200 Connection established\r\n\r\n");
				head = Head(s);
			}
			if (head.Contains("Sec-WebSocket-Key")) {
				string key = head.Split("\r\n").First(l => l.StartsWith("Sec-WebSocket-Key:")).Substring(18).Trim();
				string accept = Convert.ToBase64String(SHA1.HashData(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
				Write(s, "HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
				WebSocket ws = WebSocket.CreateFromStream(s, true, null, TimeSpan.FromMinutes(1));
				byte[] buffer = new byte[1024];
				for (WebSocketReceiveResult r; (r = ws.ReceiveAsync(buffer, default).Result).MessageType == WebSocketMessageType.Text; )
					ws.SendAsync(new ArraySegment<byte>(buffer, 0, r.Count), WebSocketMessageType.Text, true, default).Wait();
			} else if (head.Contains("earth-huge.png")) {
				if (late)
					Thread.Sleep(5000);
				try {
					Write(s, "HTTP/1.1 200 OK\r\nContent-Length: 5\r\n\r\nearth");
				} finally {
					lateAnswered = late;
				}
			} else
				Write(s, "HTTP/1.1 200 OK\r\nContent-Length: 1000\r\n\r\ntick");
		}
	}

	static void Background(ThreadStart body) {
		new Thread(() => { try { body(); } catch (Exception) { } }) { IsBackground = true }.Start();
	}

	static string Head(Stream s) {
		StringBuilder b = new StringBuilder();
		while (!b.ToString().EndsWith("\r\n\r\n")) {
			int c = s.ReadByte();
			if (c < 0) break;
			b.Append((char)c);
		}
		return b.ToString();
	}

	static void Write(Stream s, string text) {
		byte[] bytes = Encoding.ASCII.GetBytes(text);
		s.Write(bytes, 0, bytes.Length);
	}
}
