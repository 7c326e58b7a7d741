/// <summary>
/// Answer of the game server: the HTTP status and the body; Status is 1000 when no answer came.
/// </summary>
public class BSResponse {
	public const int NoAnswer = 1000;
	
	public int Status;
	public string Text;
	
	public BSResponse(int status, string text){
		Status = status;
		Text = text;
	}
}
