/// <summary>
/// Chosen by connected controller count: exactly one gives SWITCH_SINGLE.
/// </summary>
public enum ControllerCombination {
	SWITCH_SINGLE, SWITCH_BOTH
}
