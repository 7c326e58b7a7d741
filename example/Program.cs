// The host: does the engine's part (applies the device, registers the scenes, loads "Loading", runs frames) and takes the person's actions as typed commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Setup must run before Start, and Start before any Run: Setup fixes the data folder, screen,
/// language and scene names that loading "Loading" relies on.
/// </summary>
public static class Host {
	/// <summary>
	/// When true, Wait sleeps so each 0.02 s frame lands near its real-time slot, and a wait while
	/// paused sleeps its whole length; when false, frames run back to back.
	/// </summary>
	public static bool Paced;
	static bool paused;

	public static void Setup(string dataPath = null, string deviceFile = null) {
		Engine.DataPath = dataPath ?? Path.Combine(AppContext.BaseDirectory, "data");
		Directory.CreateDirectory(Engine.DataPath);
		if (deviceFile != null)
			Device.Load(deviceFile);
		else
			Device.Reset();
		// The device's screen is applied before the scenes are registered and before any of them
		// is loaded.
		Engine.SetScreen(Device.ScreenWidth, Device.ScreenHeight);
		SystemLanguage language;
		// A language name that is not a SystemLanguage member falls back to English instead of
		// throwing.
		Engine.SetLanguage(Enum.TryParse(Device.Language, out language) ? language : SystemLanguage.English);
		Scenes.Register();
	}

	public static void Start() {
		paused = false;
		Engine.LoadScene("Loading");
		Engine.Frame();
	}

	// Runs one typed command; returns what was printed meanwhile.
	public static string Run(string command) {
		StringBuilder printed = new StringBuilder();
		// Every line printed while the command runs is collected, each ended with '\n'; the
		// handler is removed in finally, so a failing command still detaches it.
		Action<string> collect = line => printed.Append(line).Append('\n');
		Engine.Printed += collect;
		try {
			Do(command.Trim());
		} catch (Exception e) {
			// A failing command prints one error line instead of stopping the host; a
			// TargetInvocationException is unwrapped so the line shows what the invoked method
			// threw.
			Engine.Print("error: " + (e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e));
		} finally {
			Engine.Printed -= collect;
		}
		return printed.ToString();
	}

	static void Do(string command) {
		// A null separator array splits on whitespace, and the limit 2 keeps the rest whole:
		// "layout save my file.txt" gives "layout" and "save my file.txt".
		string[] w = command.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return;
		string arg = w.Length > 1 ? w[1].Trim() : "";
		switch (w[0]) {
		case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
		// Commands that act on the scene (click, key, answer, load) run one frame after themselves
		// so their effect shows before the next command; tilt, pause and resume run none.
		case "click":
			Click(arg);
			Engine.Frame();
			break;
		case "tilt": Engine.Tilt(float.Parse(arg, CultureInfo.InvariantCulture)); break;
		case "key":
			if (arg != "escape") { Engine.Print("unknown key: " + arg); break; }
			Engine.PressKey(KeyCode.Escape);
			Engine.Frame();
			break;
		case "answer":
			if (!AndroidDialog.Answer(arg)) Engine.Print("no dialog open");
			Engine.Frame();
			break;
		case "pause":
			paused = true;
			Engine.SetPaused(true);
			break;
		case "resume":
			paused = false;
			Engine.SetPaused(false);
			break;
		case "show": Show(); break;
		case "load":
			Engine.LoadScene(arg);
			Engine.Frame();
			break;
		case "layout":
			string[] a = arg.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 2 && a[0] == "save") Layout.Save(a[1]);
			else if (a.Length == 2 && a[0] == "load") Layout.Load(a[1]);
			else Engine.Print("usage: layout save FILE | layout load FILE");
			break;
		case "quit": Engine.QuitRequested = true; break;
		default: Engine.Print("unknown command: " + command); break;
		}
	}

	// In the background (after pause) the app gets no frames: the time passes without them.
	static void Wait(float seconds) {
		// One frame per 0.02 s, rounded: "wait 1" runs 50 frames and "wait 0.5" runs 25; while
		// paused the count is zero.
		int frames = paused ? 0 : (int)Math.Round(seconds / 0.02f);
		if (paused && Paced)
			Thread.Sleep((int)(seconds * 1000));
		Stopwatch clock = Stopwatch.StartNew();
		for (int i = 1; i <= frames && !Engine.QuitRequested; i++) {
			Engine.Frame();
			if (Paced) {
				// Frame i is due i*20 ms after the start, so only the lead is slept: after frame 3
				// at 45 ms it sleeps 15 ms, and a late frame sleeps not at all.
				int ahead = (int)(i * 20 - clock.ElapsedMilliseconds);
				if (ahead > 0)
					Thread.Sleep(ahead);
			}
		}
	}

	// Taps the n-th (from 1) active object NAME whose collider is enabled; the frame the tap falls in runs after it.
	static void Click(string arg) {
		string name = arg;
		int n = 1;
		// A "#n" suffix picks the n-th match, so "btn_no#2" taps the second btn_no; a leading '#'
		// or a non-numeric suffix keeps the whole text as the name with n = 1.
		int hash = arg.LastIndexOf('#');
		if (hash > 0 && int.TryParse(arg.Substring(hash + 1), out n))
			name = arg.Substring(0, hash);
		else
			n = 1;
		int found = 0;
		foreach (GameObject go in Engine.Objects()) {
			if (go.name != name || !go.activeInHierarchy || !Tappable(go))
				continue;
			// Only active, tappable matches are counted, in Engine.Objects order; an n of zero or
			// below never matches.
			if (++found == n) {
				go.SendMessage("OnClick");
				return;
			}
		}
		Engine.Print("nothing to tap: " + arg);
	}

	static bool Tappable(GameObject go) {
		// A 3D collider decides alone when present; with neither kind the object is not tappable.
		Collider c = go.GetComponent<Collider>();
		if (c != null)
			return c.enabled;
		Collider2D c2 = go.GetComponent<Collider2D>();
		return c2 != null && c2.enabled;
	}

	// Prints the screen: each active object, indented under its parent, with its place, sprite, text or texture.
	static void Show() {
		Engine.Print("scene " + Engine.SceneName + ":");
		foreach (GameObject go in Engine.Objects())
			if (go.transform.parent == null)
				Show(go, 1);
	}

	static void Show(GameObject go, int depth) {
		// activeSelf is checked at each level, so an inactive object's children are skipped with
		// it.
		if (!go.activeSelf)
			return;
		Vector3 p = go.transform.localPosition;
		StringBuilder s = new StringBuilder();
		s.Append(' ', depth * 2).Append(go.name).Append(" (").Append(Dec(p.x)).Append(", ").Append(Dec(p.y)).Append(')');
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite != null && sprite.enabled)
			s.Append(" sprite ").Append(sprite.spriteName);
		UILabel label = go.GetComponent<UILabel>();
		if (label != null && label.enabled)
			s.Append(" \"").Append(label.text).Append('"');
		UITexture texture = go.GetComponent<UITexture>();
		if (texture != null && texture.mainTexture != null)
			s.Append(" texture ").Append(texture.mainTexture.name);
		Camera cam = go.GetComponent<Camera>();
		if (cam != null)
			s.Append(" camera rect (").Append(Dec(cam.rect.x)).Append(", ").Append(Dec(cam.rect.y)).Append(", ").Append(Dec(cam.rect.width))
				.Append(", ").Append(Dec(cam.rect.height)).Append(") size ").Append(Dec(cam.orthographicSize));
		Collider c = go.GetComponent<Collider>();
		if (c != null && !c.enabled)
			s.Append(" [untappable]");
		Engine.Print(s.ToString());
		for (int i = 0; i < go.transform.childCount; i++)
			Show(go.transform.GetChild(i).gameObject, depth + 1);
	}

	static string Dec(float f) {
		return Math.Round(f, 2).ToString(CultureInfo.InvariantCulture);
	}
}

public static class Program {
	public static void Main(string[] args) {
		// Waits run in real time; the optional first argument is the data path and no device file
		// is passed, so Device.Reset's values apply.
		Host.Paced = true;
		Host.Setup(args.Length > 0 ? args[0] : null);
		Host.Start();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			Host.Run(line);
	}
}
