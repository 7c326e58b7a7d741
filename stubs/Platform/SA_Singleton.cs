// Stand-in for the Android plugin's SA_Singleton<T>: one shared instance per class, made on first use (a plain object here, not a scene object).
public abstract class SA_Singleton<T> where T : class, new() {
	static T _instance;

	public static T instance {
		get {
			if (_instance == null)
				_instance = new T();
			return _instance;
		}
	}

	// Drops the instance and so all its state (tests call it between tests).
	public static void Reset() { _instance = null; }
}
