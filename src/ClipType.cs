/// <summary>
/// AudioManager's source: the music one or the button one.
/// </summary>
public enum ClipType {
	Background,
	Button
}
