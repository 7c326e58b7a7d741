/// <summary>
/// Cup states: normal, broken, double jump.
/// </summary>
public enum TipoTazzina {
	TazzinaNormale,
	TazzinaRotta,
	TazzinaSaltox2
}
