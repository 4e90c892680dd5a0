using UnityEngine;

public class UIStartScreen : MonoBehaviour {

	public GameObject main_menu;

	/// <summary>
	/// Selects the main menu's first button again, after the options menu closes.
	/// </summary>
	public void ReturnFocus () {
		UISelectableUGUI first = main_menu.GetComponentInChildren<UISelectableUGUI>();
		first.StartSelected(false);
	}
}
