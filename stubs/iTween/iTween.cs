// Stand-in for the iTween tween library: a move (MoveTo, and the game's MovePlayer) is a component on the tweened object while it runs, driven by game time.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum LoopType { none, pingPong }

	Hashtable args;
	Vector3 from, to;
	bool isLocal, started, reverse, done;
	float time, delay, runningTime;
	string easeType;
	LoopType loopType;

	public static Hashtable Hash(params object[] args) {
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		Stop(target);
		Hashtable lower = new Hashtable();
		foreach (DictionaryEntry e in args) lower[e.Key.ToString().ToLowerInvariant()] = e.Value;
		target.AddComponent<iTween>().Init(lower);
	}

	public static void MovePlayer(GameObject target, Hashtable args) {
		MoveTo(target, args);
	}

	public static void Stop(GameObject target) {
		foreach (iTween t in target.GetComponents<iTween>()) t.Dispose();
	}

	public static void Pause(GameObject target) {
		foreach (iTween t in target.GetComponents<iTween>()) t.enabled = false;
	}

	public static void Resume(GameObject target) {
		foreach (iTween t in target.GetComponents<iTween>()) if (!t.done) t.enabled = true;
	}

	void Init(Hashtable a) {
		args = a;
		isLocal = a.Contains("islocal") && Convert.ToBoolean(a["islocal"]);
		time = Num("time", 1f);
		delay = Num("delay", 0f);
		easeType = a.Contains("easetype") ? a["easetype"].ToString() : "easeOutExpo";
		object loop = a["looptype"];
		// Only none and pingPong exist here; iTween's loop type is missing, so a looptype of
		// "loop" makes Enum.Parse throw.
		loopType = loop == null ? LoopType.none : loop is LoopType ? (LoopType)loop : (LoopType)Enum.Parse(typeof(LoopType), loop.ToString(), true);
	}

	float Num(string key, float fallback) {
		return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	void Update() {
		if (done) return;
		float dt = Time.deltaTime;
		if (!started) {
			if (delay > 0f) {
				delay -= dt;
				if (delay > 0f) return;
			}
			Begin();
			if (done) return;
		}
		runningTime += dt;
		if (runningTime < time) {
			Apply(runningTime / time);
			return;
		}
		Apply(1f);
		if (loopType == LoopType.none) Dispose();
		else {
			runningTime = 0f;
			if (loopType == LoopType.pingPong) reverse = !reverse;
		}
		CallBack("oncomplete");
		if (!done) CallBack("onstart");
	}

	void Begin() {
		started = true;
		CallBack("onstart");
		from = isLocal ? transform.localPosition : transform.position;
		// Only the x, y and z keys set the target. A position argument, which iTween also accepts,
		// is ignored here.
		to = new Vector3(Num("x", from.x), Num("y", from.y), Num("z", from.z));
		if (args.Contains("speed")) time = Vector3.Distance(from, to) / Num("speed", 1f);
	}

	void Apply(float p) {
		if (reverse) p = 1f - p;
		Vector3 pos = isLocal ? transform.localPosition : transform.position;
		if (args.Contains("x")) pos.x = Ease(from.x, to.x, p);
		if (args.Contains("y")) pos.y = Ease(from.y, to.y, p);
		if (args.Contains("z")) pos.z = Ease(from.z, to.z, p);
		if (isLocal) transform.localPosition = pos;
		else transform.position = pos;
	}

	float Ease(float start, float end, float p) {
		float d = end - start;
		// Four ease names are recognised. Any other name, including iTween's many other curves,
		// falls back to the easeOutExpo curve.
		switch (easeType.ToLowerInvariant()) {
			case "linear": return start + d * p;
			case "easeinquad": return start + d * p * p;
			case "easeoutquad": return start - d * p * (p - 2f);
			case "easeincubic": return start + d * p * p * p;
			default: return start + d * (1f - (float)Math.Pow(2, -10 * p));
		}
	}

	void CallBack(string kind) {
		string method = args[kind] as string;
		if (method == null) return;
		GameObject target = args[kind + "target"] as GameObject ?? gameObject;
		target.SendMessage(method, args[kind + "params"], SendMessageOptions.DontRequireReceiver);
	}

	void Dispose() {
		if (done) return;
		done = true;
		enabled = false;
		Destroy(this);
	}
}
