/// <summary>
/// A background tile or the divider between two patterns.
/// </summary>
public enum BackgroundType {
	Background,
	Divisore
}
