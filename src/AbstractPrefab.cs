using UnityEngine;

/// <summary>
/// Base of a list row showing one item; Instantiate fills the row from the item.
/// </summary>
public abstract class AbstractPrefab : MonoBehaviour {
	public AbstractItem item;
	
	public abstract void Instantiate();
}
