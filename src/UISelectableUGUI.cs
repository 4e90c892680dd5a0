using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Selection for a plain uGUI button, for screens whose buttons have no UISelectable.
/// </summary>
public class UISelectableUGUI : MonoBehaviour {

	public void StartSelected (bool play_sound) {
		if (play_sound) {
			UIManager.PlaySound(UIEvent.ButtonSelect);
		}
		EventSystem.current.SetSelectedGameObject(gameObject);
	}
}
