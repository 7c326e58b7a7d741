// Stand-in for the phone itself: screen, system language and the Google Play and Facebook accounts, read from a device file (JSON).
using System;
using System.Collections.Generic;
using System.IO;
using MiniJSON;

public static class Device {
	public static int ScreenWidth, ScreenHeight;
	public static string Language;
	public static string GooglePlayId;
	public static Dictionary<string, object> Facebook;
	public static string FacebookJson;

	static Device() { Reset(); }

	// Reads a device file; a missing key means: 720x1280, English, no such account.
	public static void Load(string path) {
		Dictionary<string, object> d = Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object>;
		if (d == null)
			throw new InvalidDataException("device file is not a JSON object: " + path);
		Dictionary<string, object> screen = Get(d, "screen") as Dictionary<string, object>;
		ScreenWidth = Convert.ToInt32(Get(screen, "width") ?? 720);
		ScreenHeight = Convert.ToInt32(Get(screen, "height") ?? 1280);
		Language = Get(d, "language") as string ?? "English";
		GooglePlayId = Get(Get(d, "googlePlay") as Dictionary<string, object>, "playerId") as string;
		Facebook = Get(d, "facebook") as Dictionary<string, object>;
		FacebookJson = Facebook == null ? null : Json.Serialize(Facebook);
	}

	// Back to the default device: the file named by DEVICE_FILE, else device.json beside the program.
	public static void Reset() {
		string path = Environment.GetEnvironmentVariable("DEVICE_FILE");
		Load(string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "device.json") : path);
	}

	static object Get(Dictionary<string, object> d, string key) {
		object v;
		return d != null && d.TryGetValue(key, out v) ? v : null;
	}
}
