/// <summary>
/// Boost kinds; ItemBoost maps the catalogue names (wasabi, magnet, shield, coin2, jump2, cannon) to these.
/// </summary>
public enum TipoBoost {
	Wasabi,
	Magnete,
	Scudo,
	Monete2,
	SaltoX2,
	Cannon
}
