/// <summary>
/// Contact begun or ended, as CollisionDetection reports it.
/// </summary>
public enum CollisionType {
	Enter,
	Exit
}
