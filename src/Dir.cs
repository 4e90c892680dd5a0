/// <summary>
/// Four values, numbered 0 to 3 in the order listed.
/// </summary>
public enum Dir {
	R, L, U, D
}
