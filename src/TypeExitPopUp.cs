/// <summary>
/// Kinds of the exit popup, also reported back by every dialog's close callback.
/// </summary>
public enum TypeExitPopUp {
	ExitPopUp,
	FileLogPopUp,
	TimeOutJusApi,
	NoInternetConnection
}
