/// <summary>
/// Kinds of bop passed to Player.Bop along with the direction.
/// </summary>
public enum BopType {
	SLAMMED, NOPED
}
