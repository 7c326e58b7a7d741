/// <summary>
/// Level of a boost compared with another one (ListItemBoost.CompareItem).
/// </summary>
public enum BoostLevelDifferent {
	Equals,
	Mayor,
	Minor
}
