// Shared test harness: each test starts the game from a clean state (data folder, device file, engine, stand-ins, the game's statics), optionally with the game server on loopback.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using MiniJSON;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition(Harness.Name)]
public class GameCollection { }

// Test classes derive from it and carry [Collection(Harness.Name)]; call Begin(...) first.
public abstract class Harness : IDisposable {
	public const string Name = "Game";
	// The server URL of the output's Resources/ServerURL.txt, on a free port: the tests read a copy of Resources holding it,
	// so that a server already running on the usual port (the program's, another test run's) is never reached.
	public static readonly string Url = PrivateResources();
	public static readonly string[] DefaultFriends = { "100000000000002:Marco Bianchi:installed", "100000000000003:Giulia Verdi" };
	protected string Data, DeviceFile;
	bool server;

	// A fresh start. facebookId null: no Facebook account; friends: "id:name[:installed]"; seed: the server's other players (JSON list), null for none.
	protected void Begin(bool online = false, string googlePlayId = "g04711223344556677889", string facebookId = "100000000000001",
			string[] friends = null, string seed = null, int width = 720, int height = 1280, string language = "English", bool start = true) {
		Assert.NotNull(Url);
		Data = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Data);
		DeviceFile = Path.Combine(Data, "device.json");
		WriteDevice(DeviceFile, googlePlayId, facebookId, friends ?? DefaultFriends, width, height, language);
		ResetAll();
		if (online) {
			string seedFile = null;
			if (seed != null)
				File.WriteAllText(seedFile = Path.Combine(Data, "seed.json"), seed);
			GameServer.Start(Url, seedFile);
			server = true;
		}
		Host.Paced = false;
		Host.Setup(Data, DeviceFile);
		if (start)
			Host.Start();
	}

	// Starts the game again on the same data folder and device (a second launch of the app).
	protected void Restart() {
		ResetAll();
		Host.Setup(Data, DeviceFile);
		Host.Start();
	}

	public virtual void Dispose() {
		if (server)
			GameServer.Stop();
		ResetAll();
		try { Directory.Delete(Data, true); } catch (Exception) { }
	}

	static string PrivateResources() {
		string from = Path.Combine(AppContext.BaseDirectory, "Resources"), to = Path.Combine(Path.GetTempPath(), "gametest-res-" + Environment.ProcessId);
		Directory.CreateDirectory(to);
		foreach (string f in Directory.GetFiles(from))
			File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
		var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		string url = new UriBuilder(File.ReadAllText(Path.Combine(from, "ServerURL.txt")).Trim()) { Port = port }.Uri.ToString();
		File.WriteAllText(Path.Combine(to, "ServerURL.txt"), url);
		Engine.ResourcesPath = to;
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(to, true); } catch (Exception) { } };
		return url;
	}

	public static void WriteDevice(string path, string googlePlayId, string facebookId, string[] friends, int width, int height, string language) {
		var d = new Dictionary<string, object> {
			["screen"] = new Dictionary<string, object> { ["width"] = width, ["height"] = height },
			["language"] = language
		};
		if (googlePlayId != null)
			d["googlePlay"] = new Dictionary<string, object> { ["playerId"] = googlePlayId };
		if (facebookId != null) {
			var list = new List<object>();
			foreach (string f in friends) {
				string[] p = f.Split(':');
				var friend = new Dictionary<string, object> { ["id"] = p[0], ["name"] = p[1], ["picture"] = Picture(p[0]) };
				if (p.Length > 2) friend["installed"] = true;
				list.Add(friend);
			}
			d["facebook"] = new Dictionary<string, object> {
				["id"] = facebookId, ["name"] = "Anna Rossi", ["first_name"] = "Anna", ["last_name"] = "Rossi",
				["email"] = "anna.rossi@mail.example", ["picture"] = Picture(facebookId), ["locale"] = "en_US",
				["friends"] = new Dictionary<string, object> { ["data"] = list }
			};
		}
		File.WriteAllText(path, Json.Serialize(d));
	}

	static Dictionary<string, object> Picture(string id) {
		return new Dictionary<string, object> { ["data"] = new Dictionary<string, object> { ["url"] = "http://pictures.example/" + id + ".png" } };
	}

	// Engine, stand-ins (static Reset methods, singletons, static events) and the game's own statics (singleton instances, GSGameObject.list).
	public static void ResetAll() {
		Engine.Reset();
		Engine.Seed(1);
		Assembly stubs = typeof(Device).Assembly, game = typeof(Core).Assembly;
		foreach (Type t in stubs.GetTypes().Concat(game.GetTypes())) {
			if (t.ContainsGenericParameters)
				continue;
			foreach (EventInfo e in t.GetEvents(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
				FieldInfo f = t.GetField(e.Name, BindingFlags.Static | BindingFlags.NonPublic);
				if (f != null) f.SetValue(null, null);
			}
			if (t.Assembly == game)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && !f.IsLiteral && f.FieldType == t)
						f.SetValue(null, null);
			if (t.Assembly == stubs && t != typeof(Engine)) {
				MethodInfo reset = t.GetMethod("Reset", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy, null, Type.EmptyTypes, null);
				if (reset != null) reset.Invoke(null, null);
			}
		}
		GSGameObject.list.Clear();
	}

	// ---- driving the game ----

	// Runs the commands in turn; returns everything printed.
	protected static string Run(params string[] commands) { return string.Concat(commands.Select(Host.Run)); }

	// Runs frames until cond holds, at most `seconds` of real time (server answers come on the real clock); returns cond.
	// Each frame sleeps `pace` ms, so that game time does not race ahead of a server answer.
	protected static bool RunUntil(Func<bool> cond, double seconds = 10, int pace = 1) {
		Stopwatch clock = Stopwatch.StartNew();
		while (!cond()) {
			if (clock.Elapsed.TotalSeconds > seconds)
				return false;
			Engine.Frame();
			if (pace > 0) Thread.Sleep(pace);
		}
		return true;
	}

	// Runs frames until a printed line (since the last Engine.Log.Clear) contains text.
	protected static bool Until(string text, double seconds = 10) {
		return RunUntil(() => Printed(text), seconds);
	}

	protected static bool Printed(string text) { return Engine.Log.Any(l => l.Contains(text)); }

	protected static bool InScene(string scene, double seconds = 10) { return RunUntil(() => Engine.SceneName == scene, seconds); }

	// The n-th (from 1) live scene object named name, in creation order (inactive ones too); its label text, its sprite name.
	protected static GameObject Obj(string name, int n = 1) { return Engine.Objects().Where(g => g.name == name).Skip(n - 1).FirstOrDefault(); }
	protected static string Text(string name, int n = 1) { return Obj(name, n).GetComponent<UILabel>().text; }
	protected static string SpriteOf(string name, int n = 1) { return Obj(name, n).GetComponent<UISprite>().spriteName; }
	protected static bool Shown(string name, int n = 1) { GameObject g = Obj(name, n); return g != null && g.activeInHierarchy; }
	protected static T Find<T>() where T : Component {
		foreach (GameObject g in Engine.Objects()) {
			T c = g.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	// Reads a private or public field/property of an object (the scripts keep much as private state).
	protected static object Get(object o, string member) {
		Type t = o as Type ?? o.GetType();
		object target = o is Type ? null : o;
		const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
		for (; t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(member, all);
			if (f != null) return f.GetValue(target);
			PropertyInfo p = t.GetProperty(member, all);
			if (p != null) return p.GetValue(target);
		}
		throw new MissingMemberException(o.ToString(), member);
	}

	protected string DataFile(string name) { return Path.Combine(Data, name); }

	// The local save (filelog.dat) as JSON objects.
	protected Dictionary<string, object> SaveFile() { return (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(DataFile("filelog.dat"))); }
}
