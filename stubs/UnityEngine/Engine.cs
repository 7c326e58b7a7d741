// Stand-in for the Unity engine's player loop, with the host API the example program calls (scenes, frames, input, printing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs a frame-stepped imitation of the player loop that host code drives by registering
	/// scenes and calling Frame. Each Frame flips the key sets, runs actions queued through Later,
	/// pending Start calls, FixedUpdate with a physics step, Update, coroutines, Invoke timers,
	/// LateUpdate and end-of-frame coroutines, then carries out deferred destruction and any
	/// requested scene load. Objects created while a scene's setup runs stay asleep until setup
	/// returns, then get Awake and OnEnable together. Clone copies a hierarchy's components and
	/// fields by reflection, remapping references that point inside the copied tree.
	/// </summary>
	public static class Engine
	{
		public static string DataPath = Path.Combine(AppContext.BaseDirectory, "data");
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static List<string> Log = new List<string>();
		public static event Action<string> Printed;
		public static bool QuitRequested;
		public static string SceneName = "";

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Timer> timers = new List<Timer>();
		static List<Object> toDestroy = new List<Object>();
		static List<Action> later = new List<Action>();
		static readonly object laterLock = new object();
		static string pendingLoad;
		static List<AsyncOperation> pendingOps = new List<AsyncOperation>();
		static bool inSetup;
		internal static double now;
		internal static int frameCount;
		internal static HashSet<KeyCode> keysNow = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();

		class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public double due;
			public float repeat;
			public bool cancelled;
		}

		// ---- host API ----

		public static void RegisterScene(string name, Action setup) { scenes[name] = setup; }
		public static void LoadScene(string name) { RequestLoad(name, null); }
		public static void PressKey(KeyCode key) { keysNext.Add(key); }
		public static void Tilt(float x) { Input.acceleration = new Vector3(x, Input.acceleration.y, Input.acceleration.z); }
		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetLanguage(SystemLanguage language) { Application.systemLanguage = language; }
		public static void Seed(int seed) { Random.rng = new System.Random(seed); }
		public static void Later(Action action) { lock (laterLock) later.Add(action); }

		public static void Print(string line)
		{
			lock (Log)
			{
				Console.WriteLine(line);
				Log.Add(line);
				Printed?.Invoke(line);
			}
		}

		public static void SetPaused(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.m_Awoken && Alive(mb)) Call(mb, "OnApplicationPause", true, paused);
		}

		public static void MakePrefab(GameObject root)
		{
			foreach (GameObject go in Hierarchy(root))
			{
				go.m_Prefab = true;
				go.m_Asleep = false;
				objects.Remove(go);
				foreach (Component c in go.m_Components)
					if (c is MonoBehaviour mb) { mb.m_Live = false; pendingStarts.Remove(mb); StopCoroutines(mb, null); }
			}
			root.m_Active = true;
		}

		public static List<GameObject> Objects() { return new List<GameObject>(objects); }

		public static void Reset()
		{
			foreach (GameObject go in objects)
				Kill(go);
			objects.Clear();
			behaviours.Clear();
			pendingStarts.Clear();
			coroutines.Clear();
			timers.Clear();
			toDestroy.Clear();
			lock (laterLock) later.Clear();
			pendingLoad = null;
			pendingOps.Clear();
			inSetup = false;
			Log.Clear();
			now = 0;
			frameCount = 0;
			Time.timeScale = 1f;
			keysNow.Clear();
			keysNext.Clear();
			Input.acceleration = Vector3.zero;
			QuitRequested = false;
			SceneName = "";
			Physics2D.Clear();
			PlayerPrefs.Clear();
			Resources.Clear();
		}

		// ---- the frame ----

		public static void Frame()
		{
			frameCount++;
			now += Time.deltaTime;
			HashSet<KeyCode> k = keysNow; keysNow = keysNext; keysNext = k; keysNext.Clear();
			List<Action> actions;
			lock (laterLock) { actions = later; later = new List<Action>(); }
			foreach (Action a in actions)
				Guard(a);
			RunStarts();
			// Unlike Unity, which runs FixedUpdate zero or more times per frame from a fixed
			// timestep, this stub runs it and one physics step exactly once per frame, and skips
			// both whenever timeScale is zero.
			if (Time.timeScale > 0f)
			{
				Each("FixedUpdate");
				Physics2D.Step();
			}
			Each("Update");
			Coroutine[] cos = coroutines.ToArray();
			foreach (Coroutine co in cos)
			{
				if (co.done) continue;
				if (!CanRun(co.owner)) { co.done = true; continue; }
				if (!(co.wait is WaitForEndOfFrame) && Ready(co)) Step(co);
			}
			RunTimers();
			Each("LateUpdate");
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.wait is WaitForEndOfFrame && CanRun(co.owner)) Step(co);
			coroutines.RemoveAll(c => c.done);
			for (int i = 0; i < toDestroy.Count; i++)
				DestroyNow(toDestroy[i]);
			toDestroy.Clear();
			behaviours.RemoveAll(b => b.m_Destroyed);
			if (pendingLoad != null)
			{
				string name = pendingLoad;
				pendingLoad = null;
				Load(name);
			}
		}

		static void RunStarts()
		{
			while (pendingStarts.Count > 0)
			{
				MonoBehaviour[] list = pendingStarts.ToArray();
				pendingStarts.Clear();
				foreach (MonoBehaviour mb in list)
				{
					mb.m_StartQueued = false;
					if (mb.m_Started || !mb.m_Live || mb.m_Destroyed) continue;
					mb.m_Started = true;
					Call(mb, "Start", false, null);
				}
			}
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.m_Live && mb.m_Started && !mb.m_Destroyed) Call(mb, message, false, null);
		}

		static void RunTimers()
		{
			foreach (Timer t in timers.ToArray())
			{
				if (t.cancelled || t.owner.m_Destroyed || now + 1e-6 < t.due || !t.owner.m_GameObject.activeInHierarchy) continue;
				if (t.repeat > 0f) t.due += t.repeat;
				else t.cancelled = true;
				Call(t.owner, t.method, false, null);
			}
			timers.RemoveAll(t => t.cancelled || t.owner.m_Destroyed);
		}

		internal static void AddTimer(MonoBehaviour mb, string method, float time, float repeat)
		{
			timers.Add(new Timer { owner = mb, method = method, due = now + time, repeat = repeat });
		}

		internal static void CancelTimers(MonoBehaviour mb, string method)
		{
			foreach (Timer t in timers)
				if (t.owner == mb && (method == null || t.method == method)) t.cancelled = true;
		}

		// ---- scenes ----

		internal static void RequestLoad(string name, AsyncOperation op)
		{
			pendingLoad = name;
			if (op != null) pendingOps.Add(op);
		}

		static void Load(string name)
		{
			Action setup;
			if (!scenes.TryGetValue(name, out setup))
			{
				Print("scene not found: " + name);
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_Keep) DestroyNow(go);
			behaviours.RemoveAll(b => b.m_Destroyed);
			coroutines.RemoveAll(c => c.done);
			SceneName = name;
			Print("scene: " + name);
			inSetup = true;
			try { Guard(setup); }
			finally { inSetup = false; }
			List<GameObject> made = new List<GameObject>();
			foreach (GameObject go in objects)
				if (go.m_Asleep) { go.m_Asleep = false; made.Add(go); }
			foreach (GameObject go in made)
				if (!go.m_Destroyed)
					foreach (Component c in go.m_Components.ToArray()) RefreshComponent(c);
			foreach (AsyncOperation op in pendingOps) op.isDone = true;
			pendingOps.Clear();
		}

		// ---- objects ----

		internal static void Created(GameObject go)
		{
			objects.Add(go);
			go.m_Asleep = inSetup;
		}

		static bool Live(GameObject go)
		{
			return !go.m_Destroyed && !go.m_Prefab && !go.m_Asleep && go.activeInHierarchy;
		}

		static bool Alive(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && Live(mb.m_GameObject);
		}

		static bool CanRun(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && !mb.m_GameObject.m_Prefab && mb.m_GameObject.activeInHierarchy;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(r.m_Type0) == null) AddComponent(go, r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(go, c);
			RefreshComponent(c);
			return c;
		}

		static void Attach(GameObject go, Component c)
		{
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			if (c is Collider2D col) Physics2D.colliders.Add(col);
		}

		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				RefreshComponent(c);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				Refresh(child.m_GameObject);
		}

		internal static void RefreshComponent(Component c)
		{
			if (c is Collider2D col) Physics2D.Drop(col);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.m_Destroyed) return;
			bool on = Live(mb.m_GameObject);
			if (on && !mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, "Awake", false, null);
				on = Alive(mb);
			}
			if (on && mb.m_Enabled && !mb.m_Live)
			{
				mb.m_Live = true;
				Call(mb, "OnEnable", false, null);
				if (!mb.m_Started && !mb.m_StartQueued && !mb.m_Destroyed)
				{
					mb.m_StartQueued = true;
					pendingStarts.Add(mb);
				}
			}
			else if ((!on || !mb.m_Enabled) && mb.m_Live)
			{
				mb.m_Live = false;
				Call(mb, "OnDisable", false, null);
			}
			if (!CanRun(mb)) StopCoroutines(mb, null);
		}

		static List<GameObject> Hierarchy(GameObject root)
		{
			List<GameObject> list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; i++)
				foreach (Transform t in list[i].m_Transform.m_Children) list.Add(t.m_GameObject);
			return list;
		}

		internal static void Destroy(Object obj)
		{
			if ((object)obj != null && !obj.m_Destroyed) toDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				List<GameObject> all = Hierarchy(go);
				foreach (GameObject g in all)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour mb && mb.m_Live) { mb.m_Live = false; Call(mb, "OnDisable", false, null); }
				foreach (GameObject g in all)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour mb && mb.m_Awoken) Call(mb, "OnDestroy", false, null);
				if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
				foreach (GameObject g in all)
				{
					Kill(g);
					objects.Remove(g);
				}
			}
			else if (obj is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.m_Live) { mb.m_Live = false; Call(mb, "OnDisable", false, null); }
					if (mb.m_Awoken) Call(mb, "OnDestroy", false, null);
					StopCoroutines(mb, null);
				}
				c.m_GameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
			}
			else if (!(obj is Component))
				obj.m_Destroyed = true;
		}

		static void Kill(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components)
			{
				c.m_Destroyed = true;
				if (c is MonoBehaviour mb) { mb.m_Live = false; StopCoroutines(mb, null); }
			}
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original)
		{
			GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
			if (src == null) return original.Copy();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool setup = inSetup;
			inSetup = true;
			GameObject root;
			try { root = CloneTree(src, map); }
			finally { inSetup = setup; }
			root.name = src.name + "(Clone)";
			root.m_Transform.localPosition = src.m_Transform.position;
			root.m_Transform.localScale = src.m_Transform.localScale;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map);
					if (pair.Key is Behaviour b) ((Behaviour)pair.Value).m_Enabled = b.m_Enabled;
				}
			if (!inSetup)
			{
				foreach (GameObject go in Hierarchy(root)) go.m_Asleep = false;
				Refresh(root);
			}
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.m_Active = src.m_Active;
			go.tag = src.tag;
			go.m_Transform.localPosition = src.m_Transform.localPosition;
			go.m_Transform.localScale = src.m_Transform.localScale;
			map[src] = go;
			map[src.m_Transform] = go.m_Transform;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(go, copy);
				map[c] = copy;
			}
			foreach (Transform child in src.m_Transform.m_Children)
			{
				GameObject cc = CloneTree(child.m_GameObject, map);
				cc.m_Transform.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(cc.m_Transform);
			}
			return go;
		}

		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		// Copies the scripts' public fields, and every field of the stand-ins in this library (their private fields play the serialized ones).
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && t.Assembly != engineAssembly) continue;
					object v = CopyValue(f.GetValue(src), map, 0);
					if (v != Skip) f.SetValue(dst, v);
				}
		}

		static readonly object Skip = new object();

		// Copies a field value as the engine's serializer would: objects inside the copied hierarchy are remapped, arrays,
		// lists and [Serializable] classes are copied, other references (dictionaries, delegates) are left to the new instance.
		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (depth > 7) return Skip;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Element(a.GetValue(i), map, depth), i);
				return copy;
			}
			Type type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v) list.Add(Element(e, map, depth));
				return list;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly) f.SetValue(copy, Element(f.GetValue(v), map, depth));
				return copy;
			}
			return Skip;
		}

		static object Element(object v, Dictionary<Object, Object> map, int depth)
		{
			object copy = CopyValue(v, map, depth + 1);
			return copy == Skip ? null : copy;
		}

		// ---- messages ----

		class Message
		{
			public MethodInfo method;
			public bool takesArg;
		}

		static readonly Dictionary<Type, Dictionary<string, Message>> messages = new Dictionary<Type, Dictionary<string, Message>>();

		// The script method that a message by this name reaches, whatever its access; cached per type.
		static Message Find(Type type, string name, bool withArg)
		{
			Dictionary<string, Message> byName;
			if (!messages.TryGetValue(type, out byName)) messages[type] = byName = new Dictionary<string, Message>();
			string key = withArg ? name + "/1" : name;
			Message found;
			if (byName.TryGetValue(key, out found)) return found;
			MethodInfo exact = null, any = null;
			for (Type t = type; t != null && exact == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.ContainsGenericParameters) continue;
					int n = m.GetParameters().Length;
					if (n == (withArg ? 1 : 0)) { exact = m; break; }
					if (n <= 1 && any == null) any = m;
				}
			MethodInfo chosen = exact ?? any;
			found = chosen == null ? null : new Message { method = chosen, takesArg = chosen.GetParameters().Length == 1 };
			byName[key] = found;
			return found;
		}

		static object Invoke(MonoBehaviour mb, Message m, object arg)
		{
			try { return m.method.Invoke(m.method.IsStatic ? null : mb, m.takesArg ? new object[] { arg } : null); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
			catch (ArgumentException e) { Report(e); }
			return null;
		}

		// Sends a message; a method that returns IEnumerator runs as a coroutine, as in the engine.
		internal static void Call(MonoBehaviour mb, string name, bool withArg, object arg)
		{
			Message m = Find(mb.GetType(), name, withArg);
			if (m != null && Invoke(mb, m, arg) is IEnumerator routine) StartCoroutine(mb, routine, null);
		}

		internal static object Raw(MonoBehaviour mb, string name)
		{
			Message m = Find(mb.GetType(), name, false);
			return m == null ? null : Invoke(mb, m, null);
		}

		internal static void SendMessage(GameObject go, string name, bool withArg, object arg)
		{
			if (go.m_Destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed) Call(mb, name, withArg, arg);
		}

		internal static void Report(Exception e)
		{
			Print("exception: " + e);
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Report(e); }
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!CanRun(mb))
			{
				Print("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = mb, name = name };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb, string name)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == mb && (name == null || co.name == name)) co.done = true;
		}

		static bool Ready(Coroutine co)
		{
			object w = co.wait;
			if (w == null) return frameCount > co.frame;
			if (w is WaitForSeconds) return now + 1e-6 >= co.until;
			if (w is Coroutine c) return c.done;
			if (w is WWW www) return www.isDone;
			if (w is AsyncOperation op) return op.isDone;
			return frameCount > co.frame;
		}

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				if (co.stack.Count == 0) { co.done = true; return; }
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); co.done = true; return; }
				if (co.done) return;
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator inner) { co.stack.Push(inner); continue; }
				co.wait = y;
				co.frame = frameCount;
				if (y is WaitForSeconds ws) co.until = now + ws.seconds;
				return;
			}
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;
		/// <summary>
		/// Unlike Unity, where deltaTime is the measured time of the last frame, this stub returns
		/// a fixed 0.02 seconds times timeScale, so at a timeScale of 0.5 every frame advances the
		/// clock by 0.01.
		/// </summary>
		public static float deltaTime { get { return 0.02f * timeScale; } }
		/// <summary>
		/// The stopwatch starts when this class is first used, so realtimeSinceStartup counts from
		/// then, while Unity counts from application startup.
		/// </summary>
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	public static class Input
	{
		public static Vector3 acceleration;
		/// <summary>
		/// Unlike Unity, which reads the keyboard, this stub only reports keys passed to
		/// Engine.PressKey, and they read as down for just the one frame after the press.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return Engine.keysNow.Contains(key); }
	}

	/// <summary>
	/// This stub defines only Escape, with the same value as in Unity; every other Unity key code
	/// is absent.
	/// </summary>
	public enum KeyCode { Escape = 27 }

	public static class Screen
	{
		/// <summary>
		/// In Unity, width and height are read-only and report the real window; here they are plain
		/// fields that start at 720 by 1280 and change only through Engine.SetScreen or direct
		/// assignment.
		/// </summary>
		public static int width = 720, height = 1280;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Application
	{
		/// <summary>
		/// Unity reads the language from the operating system; this stub starts at English and
		/// changes only through Engine.SetLanguage.
		/// </summary>
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static string loadedLevelName { get { return Engine.SceneName; } }
		public static string persistentDataPath { get { return Engine.DataPath; } }
		public static void LoadLevel(string name) { Engine.RequestLoad(name, null); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.RequestLoad(name, op);
			return op;
		}
		/// <summary>
		/// Unlike Unity, where Quit ends the player, this stub only sets a flag for the host to
		/// check, and frames keep running.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German,
		Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
		SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
	}
}
