/// <summary>
/// Screen orientation whose ratio tables are read.
/// </summary>
public enum OrientationResolution {
	Vertical,
	Horizontal
}
