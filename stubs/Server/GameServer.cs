// Stand-in for the game's backend server: users, friends, best scores, challenges, daily entries and cloud saves, kept in memory behind an HttpListener on loopback.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public static class GameServer
{
	// The published version the server answers on androidVersion (a setting; Start puts it back to this).
	const string Published = "1.1.3";
	public static string Version = Published;
	const int WinPrize = 100, DrawPrize = 50, DailyStep = 50, DailyMaxDays = 5;

	class Player { public string FBID, ID, Name, Surname, Username, Email, Avatar; public int? Score; public List<string> Friends = new List<string>(); }
	class Match { public string ID, Challenger, Challenged, Status; public int? ChallengerScore, ChallengedScore; public int ChallengerPrize, ChallengedPrize; public bool ChallengerCollected, ChallengedCollected; }
	class Daily { public long Day, CollectedDay = long.MinValue; public int Days; }
	class Save { public int Iter; public string Text; }

	static Dictionary<string, Player> players;
	static List<Match> matches;
	static Dictionary<string, Daily> dailies;
	static Dictionary<string, Save> saves;
	static int nextUser, nextMatch;
	static HttpListener listener;
	static Thread thread;
	static string basePath;
	static readonly object gate = new object();
	static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	public static void Start(string url, string seedFile = null)
	{
		Stop();
		if (!url.EndsWith("/")) url += "/";
		Version = Published;
		players = new Dictionary<string, Player>();
		matches = new List<Match>();
		dailies = new Dictionary<string, Daily>();
		saves = new Dictionary<string, Save>();
		nextUser = nextMatch = 0;
		if (seedFile != null)
			foreach (JsonNode n in JsonNode.Parse(File.ReadAllText(seedFile)).AsArray())
			{
				Player p = new Player { FBID = S(n, "FBID"), ID = (++nextUser).ToString(), Username = S(n, "Username"), Avatar = S(n, "Avatar"), Score = I(n, "Score") };
				p.Friends = List(n, "Friends");
				players[p.FBID] = p;
			}
		basePath = new Uri(url).AbsolutePath;
		listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		thread = new Thread(Serve) { IsBackground = true };
		thread.Start();
	}

	public static void Stop()
	{
		if (listener == null) return;
		listener.Close();
		thread.Join();
		listener = null;
	}

	static void Serve()
	{
		HttpListener l = listener;
		while (true)
		{
			HttpListenerContext ctx;
			try { ctx = l.GetContext(); } catch (Exception) { return; }
			int status;
			string body;
			try
			{
				string name = ctx.Request.Url.AbsolutePath.Substring(basePath.Length);
				string text = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
				lock (gate) (status, body) = Handle(ctx.Request.HttpMethod + " " + name, ctx.Request.QueryString, text);
			}
			catch (Exception) { (status, body) = Error(400, "BadRequest"); }
			try
			{
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = body.StartsWith("{") ? "application/json" : "text/plain";
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			}
			catch (Exception) { }
		}
	}

	static (int, string) Handle(string call, NameValueCollection query, string text)
	{
		JsonNode req = text.Length > 0 ? JsonNode.Parse(text) : null;
		switch (call)
		{
			case "GET ": return (200, string.Empty);
			case "GET androidVersion": return Ok(new JsonObject { ["Version"] = Version });
			case "GET User": return GetUser(query["FBID"]);
			case "POST UserRegister": return Register(req);
			case "POST UpdateUserData": return UpdateUser(req);
			case "POST Friends": return SetFriends(req);
			case "GET entry": return Entry(long.Parse(query["Timestamp"]), query["IDSocial"] + "/" + query["IDUserSocial"]);
			case "POST reward": return Reward(S(req, "IDSocial") + "/" + S(req, "IDUserSocial"));
			case "GET challenges": return Challenges(query["FBID"]);
			case "POST newChallenge": return NewChallenge(S(req, "ChallengerFBID"), S(req, "ChallengedFBID"));
			case "POST updateChallenge": return UpdateChallenge(req);
			case "POST UserFriendsRanking": return Ranking(S(req, "FBID"), I(req, "Score") ?? 0);
			case "POST FileLog": return CloudSave(req, text);
		}
		return Error(404, "BadRequest");
	}

	static (int, string) GetUser(string fbid)
	{
		Player p = Find(fbid);
		return Ok(new JsonObject { ["JuSAPIUserID"] = p == null ? string.Empty : p.ID, ["Score"] = p?.Score, ["Avatar"] = p == null ? string.Empty : p.Avatar ?? string.Empty });
	}

	static (int, string) Register(JsonNode req)
	{
		string fbid = S(req, "FBID"), email = S(req, "email");
		if (string.IsNullOrEmpty(fbid)) return Error(400, "BadRequest");
		if (!string.IsNullOrEmpty(email) && players.Values.Any(o => o.FBID != fbid && string.Equals(o.Email, email, StringComparison.OrdinalIgnoreCase)))
			return Error(409, "Email_already_exist");
		Player p = Find(fbid);
		if (p == null) players[fbid] = p = new Player { FBID = fbid, ID = (++nextUser).ToString() };
		Fill(p, req);
		p.Email = email;
		return Ok(new JsonObject { ["JuSAPIUserID"] = p.ID });
	}

	static (int, string) UpdateUser(JsonNode req)
	{
		Player p = Find(S(req, "FBID"));
		if (p == null) return Error(404, "UserNotFound");
		Fill(p, req);
		return Ok(new JsonObject { ["JuSAPIUserID"] = p.ID });
	}

	static void Fill(Player p, JsonNode req)
	{
		p.Name = S(req, "Name");
		p.Surname = S(req, "Surname");
		p.Username = S(req, "Username");
		p.Avatar = S(req, "Avatar");
	}

	static (int, string) SetFriends(JsonNode req)
	{
		Player p = Find(S(req, "FBID"));
		if (p == null) return Error(404, "UserNotFound");
		p.Friends = List(req, "Friends");
		return Ok(new JsonObject { ["Friends"] = p.Friends.Count(f => players.ContainsKey(f)) });
	}

	// Timestamp: seconds since 1970 on the phone's local clock, so Timestamp / 86400 is the phone's day.
	static (int, string) Entry(long timestamp, string key)
	{
		long day = timestamp / 86400;
		if (!dailies.TryGetValue(key, out Daily d)) dailies[key] = d = new Daily { Day = day, Days = 1 };
		else if (day == d.Day + 1) { d.Day = day; d.Days++; }
		else if (day != d.Day) { d.Day = day; d.Days = 1; }
		return Ok(new JsonObject { ["Entries"] = d.Days, ["Reward"] = DailyReward(d), ["Collected"] = d.CollectedDay == d.Day ? "True" : "False" });
	}

	static int DailyReward(Daily d) => DailyStep * Math.Min(d.Days, DailyMaxDays);

	static (int, string) Reward(string key)
	{
		if (!dailies.TryGetValue(key, out Daily d)) return Error(404, "NoDailyEntry");
		if (d.CollectedDay == d.Day) return Error(422, "BonusAlreadyCollected");
		d.CollectedDay = d.Day;
		return Ok(new JsonObject { ["Reward"] = DailyReward(d), ["Collected"] = "True" });
	}

	// The user's friends who play: those of its friend list the server knows.
	static List<Player> FriendsOf(Player p) => p.Friends.Distinct().Where(f => f != p.FBID && players.ContainsKey(f)).Select(f => players[f]).ToList();

	static (int, string) Challenges(string fbid)
	{
		Player p = Find(fbid);
		if (p == null) return Error(404, "UserNotFound");
		JsonArray rows = new JsonArray();
		foreach (Player f in FriendsOf(p))
		{
			Match m = matches.LastOrDefault(c => c.Status != "refused" && ((c.Challenger == p.FBID && c.Challenged == f.FBID) || (c.Challenger == f.FBID && c.Challenged == p.FBID)));
			bool challenger = m == null || m.Challenger == p.FBID;
			int won = Wins(p.FBID, f.FBID, p.FBID), lost = Wins(f.FBID, p.FBID, p.FBID);
			int prize = 0;
			if (m != null && (m.Status == "done" || m.Status == "closed"))
				prize = (challenger ? m.ChallengerCollected : m.ChallengedCollected) ? -1 : (challenger ? m.ChallengerPrize : m.ChallengedPrize);
			rows.Add(new JsonObject
			{
				["FBID"] = f.FBID, ["Username"] = f.Username, ["Avatar"] = f.Avatar ?? string.Empty,
				["Status"] = m == null ? "none" : m.Status,
				["Role"] = challenger ? "challenger" : "challenged",
				["View"] = challenger ? "WonChallenger" : "WonChallenged",
				["WonChallenger"] = challenger ? won : lost, ["WonChallenged"] = challenger ? lost : won,
				["Score"] = m == null ? 0 : (challenger ? m.ChallengerScore : m.ChallengedScore) ?? 0,
				["OpponentScore"] = m == null ? 0 : (challenger ? m.ChallengedScore : m.ChallengerScore) ?? 0,
				["Prize"] = prize,
				["ChallengeID"] = m == null ? string.Empty : m.ID
			});
		}
		return Ok(new JsonObject { ["Challenges"] = rows });
	}

	// Challenges that a won against b (both scores in, a's higher), in owner's record: counted once owner has collected its prize.
	static int Wins(string a, string b, string owner) => matches.Count(m => m.ChallengerScore != null && m.ChallengedScore != null &&
		(m.Challenger == owner ? m.ChallengerCollected : m.ChallengedCollected) && ((m.Challenger == a && m.Challenged == b && m.ChallengerScore > m.ChallengedScore) || (m.Challenger == b && m.Challenged == a && m.ChallengedScore > m.ChallengerScore)));

	static (int, string) NewChallenge(string challenger, string challenged)
	{
		if (Find(challenger) == null || Find(challenged) == null) return Error(404, "UserNotFound");
		Match m = new Match { ID = (++nextMatch).ToString(), Challenger = challenger, Challenged = challenged, Status = "pending" };
		matches.Add(m);
		return Ok(new JsonObject { ["ChallengeID"] = m.ID, ["Status"] = m.Status });
	}

	// Its errors answer the bare Localization key: ChallengePrefab shows Localization.Get(response.Text).
	static (int, string) UpdateChallenge(JsonNode req)
	{
		Match m = matches.FirstOrDefault(c => c.ID == S(req, "ChallengeID"));
		if (m == null) return (404, "ChallengeNotFound");
		string status = S(req, "Status");
		if (status != null)
		{
			if (status != "accepted" && status != "refused" && status != "ongoing") return (400, "BadRequest");
			m.Status = status;
		}
		if (I(req, "ChallengerScore") is int a) m.ChallengerScore = a;
		if (I(req, "ChallengedScore") is int b) m.ChallengedScore = b;
		if (m.ChallengerScore != null && m.ChallengedScore != null && m.Status != "done" && m.Status != "closed")
		{
			m.Status = "done";
			int x = m.ChallengerScore.Value, y = m.ChallengedScore.Value;
			m.ChallengerPrize = x > y ? WinPrize : x == y ? DrawPrize : 0;
			m.ChallengedPrize = y > x ? WinPrize : x == y ? DrawPrize : 0;
		}
		if (m.Status == "done")
		{
			if (req["ChallengerCollected"] != null) m.ChallengerCollected = true;
			if (req["ChallengedCollected"] != null) m.ChallengedCollected = true;
			if (m.ChallengerCollected && m.ChallengedCollected) m.Status = "closed";
		}
		// Score_challenger / Score_challenged hold each role's own score; scoreSent reads the opponent's.
		return Ok(new JsonObject { ["ChallengeID"] = m.ID, ["Status"] = m.Status, ["Score_challenger"] = m.ChallengerScore, ["Score_challenged"] = m.ChallengedScore });
	}

	static (int, string) Ranking(string fbid, int score)
	{
		Player p = Find(fbid);
		if (p == null) return Error(404, "UserNotFound");
		List<Player> friends = FriendsOf(p);
		int before = p.Score ?? 0;
		p.Score = Math.Max(before, score);
		// Best first; a friend with an equal score stays above the user (equalling is not overtaking).
		List<Player> order = friends.OrderByDescending(f => f.Score ?? 0).ToList();
		int initial = friends.Count(f => (f.Score ?? 0) >= before), final = friends.Count(f => (f.Score ?? 0) >= p.Score);
		order.Insert(final, p);
		JsonArray rows = new JsonArray();
		for (int i = 0; i < order.Count; i++)
			rows.Add(new JsonObject { ["FBID"] = order[i].FBID, ["Position"] = i, ["Score"] = order[i].Score ?? 0 });
		return Ok(new JsonObject { ["Ranking"] = rows, ["InitialPosition"] = initial, ["FinalPosition"] = final });
	}

	// Accepted (empty body) when no save is kept for the FBID or its Iter is above the kept one's; else the kept save's text.
	static (int, string) CloudSave(JsonNode req, string text)
	{
		string fbid = S(req, "FBID");
		int iter = I(req, "Iter") ?? 0;
		if (string.IsNullOrEmpty(fbid)) return (200, string.Empty);
		if (saves.TryGetValue(fbid, out Save kept) && iter <= kept.Iter) return (200, kept.Text);
		saves[fbid] = new Save { Iter = iter, Text = text };
		return (200, string.Empty);
	}

	static Player Find(string fbid) => fbid != null && players.TryGetValue(fbid, out Player p) ? p : null;

	static (int, string) Ok(JsonObject o) => (200, o.ToJsonString(json));

	static (int, string) Error(int status, string key) => (status, new JsonObject { ["Error"] = key }.ToJsonString(json));

	static string S(JsonNode o, string key) => Text(o?[key]);

	static string Text(JsonNode n) => n == null ? null : n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();

	static int? I(JsonNode o, string key) => int.TryParse(S(o, key), out int i) ? i : null;

	static List<string> List(JsonNode o, string key) => (o?[key] as JsonArray ?? new JsonArray()).Select(Text).Where(s => s != null).ToList();
}
