// Stands in for Rewired.UI.ControlMapper's ControlMapper (theme hook) and CustomButton (a UI Button with highlight colours).
using UnityEngine;

namespace Rewired.UI.ControlMapper {
	public class ControlMapper : MonoBehaviour {
		public static void ApplyTheme (object[] elementInfo) { }
	}

	public class CustomButton : UnityEngine.UI.Button {
		public bool isHighlightDisabled;
		[SerializeField] Color _disabledHighlightedColor;

		public Color disabledHighlightedColor {
			get { return _disabledHighlightedColor; }
		}
	}
}
