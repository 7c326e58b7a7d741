/// <summary>
/// The page the player comes from; names that are scenes are loaded by name (ToString).
/// </summary>
public enum PageScene {
	Start,
	Gameplay,
	GameOver,
	Challenge,
	Market,
	Ranking,
	ChoosePlayer
}
