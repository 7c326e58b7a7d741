using System.Collections.Generic;

/// <summary>
/// Body of a request: keys and values in the order they are added (only added, never removed,
/// so the dictionary keeps that order).
/// </summary>
public class ListMap : Dictionary<string, object> {
}
