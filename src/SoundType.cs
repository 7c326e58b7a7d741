/// <summary>
/// OneShot plays through NGUITools; Managed goes through AudioManager.
/// </summary>
public enum SoundType {
	OneShot,
	Managed
}
