// Stand-in for the Unity engine's data and media: PlayerPrefs, Resources, assets, audio, camera, WWW, yield instructions and GUILayout (nothing is drawn or heard).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Engine.DataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != Engine.DataPath)
				{
					loadedFrom = Engine.DataPath;
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		internal static void Clear() { values = null; }

		static string Get(string key, string kind)
		{
			string v;
			return Values.TryGetValue(key, out v) && v.StartsWith(kind) ? v.Substring(2) : null;
		}
		static void Set(string key, string kind, string value)
		{
			Values[key] = kind + value;
			// Unlike Unity, which keeps changes in memory until Save is called or the app quits,
			// every set here rewrites PlayerPrefs.json under Engine.DataPath at once.
			Save();
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v); }
		public static void SetString(string key, string value) { Set(key, "s:", value ?? ""); }
		public static void SetInt(string key, int value) { Set(key, "i:", value.ToString()); }
		public static void Save()
		{
			Directory.CreateDirectory(Engine.DataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textKinds = { ".json", ".txt", ".csv", ".bytes" };

		internal static void Clear() { cache.Clear(); }

		public static Object Load(string path)
		{
			Object asset;
			if (cache.TryGetValue(path, out asset)) return asset;
			string file = Path.Combine(Engine.ResourcesPath, path);
			string name = Path.GetFileName(path);
			foreach (string kind in textKinds)
				if (File.Exists(file + kind))
				{
					byte[] bytes = File.ReadAllBytes(file + kind);
					asset = new TextAsset { name = name, text = new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF') };
				}
			if (asset == null && File.Exists(file + ".png"))
				asset = new Texture2D(2, 2) { name = name };
			if (asset == null && File.Exists(file + ".mat"))
			{
				string texture = name;
				foreach (string line in File.ReadAllLines(file + ".mat"))
					if (line.Trim().StartsWith("mainTexture:")) texture = line.Substring(line.IndexOf(':') + 1).Trim();
				asset = new Material((Shader)null) { name = name, mainTexture = new Texture2D(2, 2) { name = texture } };
			}
			if (asset != null) cache[path] = asset;
			return asset;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		public static ResourceRequest LoadAsync(string path)
		{
			// The asset is loaded in full before this returns, and only isDone waits for the
			// Engine.Later callback, whereas Unity loads in the background.
			ResourceRequest request = new ResourceRequest { asset = Load(path) };
			Engine.Later(() => request.isDone = true);
			return request;
		}

		/// <summary>
		/// Unloads nothing and is finished at once.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always returns a new shader, whereas Unity returns null for a name it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static void WarmupAllShaders() { }
	}

	public class Material : Object
	{
		public Texture mainTexture { get; set; }
		public Material(Shader shader) { }
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public void Play()
		{
			// Nothing is played: only the clip's name is printed, and Stop does nothing at all.
			if (clip != null) Engine.Print("sound: " + clip.name);
		}
		public void Stop() { }
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.Objects())
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled && go.activeInHierarchy && go.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float w = Screen.width * rect.width, h = Screen.height * rect.height;
			Vector3 c = transform.position;
			// Only an orthographic camera without rotation is modelled here, unlike Unity, which
			// also handles perspective and rotated cameras.
			float vx = 0.5f + (p.x - c.x) / (2f * orthographicSize * (w / h));
			float vy = 0.5f + (p.y - c.y) / (2f * orthographicSize);
			return new Vector3(Screen.width * rect.x + vx * w, Screen.height * rect.y + vy * h, p.z - c.z);
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		byte[] data;
		Texture2D tex;

		readonly string url;
		public string error { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			Task.Run(Fetch);
		}

		async Task Fetch()
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(url))
				{
					data = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				done = true;
			}
		}

		public bool isDone { get { return done; } }
		public Texture2D texture
		{
			get
			{
				// Any non-empty body, even from a failed request, gives a 2x2 placeholder named
				// after the url instead of a decoded image.
				if (tex == null && done && data != null && data.Length > 0) tex = new Texture2D(2, 2) { name = url };
				return tex;
			}
		}
		public void Dispose() { }
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame
	{
	}

	public static class GUILayout
	{
		public static void Label(string text, params object[] options) { }
	}
}
