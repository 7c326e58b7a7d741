/// <summary>
/// Base of the shop's items: identity, picture name and the level reached (0 means not owned).
/// </summary>
public abstract class AbstractItem {
	public int ID;
	public string name;
	public string picImage;
	public int currentLevel;
}
