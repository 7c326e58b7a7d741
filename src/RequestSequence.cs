/// <summary>
/// Steps of the Facebook login then server sync chain, in order.
/// </summary>
public enum RequestSequence {
	FirstTime,
	UserData,
	UserRegister,
	UserUpdate,
	Friends,
	Fine
}
