/// <summary>
/// Where a save being read comes from: the local file, the server, or a purchase restore
/// (User.DeserializeItem's "Ripristino Acquisto" branch).
/// </summary>
public enum FileLogType {
	LocalFile,
	ReadFromServer,
	RipristinoAcquisto
}
