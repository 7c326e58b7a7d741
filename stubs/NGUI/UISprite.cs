// Stand-in for NGUI's UISprite: a widget showing one atlas sprite, known here by name only.
public class UISprite : UIWidget {
	public string spriteName;
}
