/// <summary>
/// What lies below a player; Player's surface setter turns None into Air while the player is off
/// the ground.
/// </summary>
public enum Surface {
	None, Ground, Air, Player
}
