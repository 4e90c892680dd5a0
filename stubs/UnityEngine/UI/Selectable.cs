// Stand-in for UnityEngine.UI selectables (Selectable, ColorBlock, Button, Slider, Toggle, Dropdown): plain state holders.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public struct ColorBlock {
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color disabledColor { get; set; }

		internal static ColorBlock Default {
			get {
				return new ColorBlock {
					normalColor = Color.white,
					highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
					pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
					disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f)
				};
			}
		}
	}

	public class Selectable : UIBehaviour {
		public ColorBlock colors { get; } = ColorBlock.Default;
		public Image image { get; set; }

		/// <summary>
		/// Always true here; Unity gives false when the selectable or an enclosing CanvasGroup
		/// disallows interaction.
		/// </summary>
		public virtual bool IsInteractable () {
			return true;
		}
	}

	public class Button : Selectable {
	}

	public class Slider : Selectable {
		float val;

		public virtual float value {
			get { return val; }
			set { val = System.Math.Clamp(value, 0f, 1f); }
		}
	}

	public class Toggle : Selectable {
		public bool isOn { get; set; }
	}

	public class Dropdown : Selectable {
		int val;

		public class OptionData {
			public string text;

			internal OptionData (string text) { this.text = text; }
		}

		public List<OptionData> options { get; } = new List<OptionData>();
		public RectTransform template { get; set; }

		public int value {
			get { return val; }
			set { val = options.Count == 0 ? 0 : System.Math.Clamp(value, 0, options.Count - 1); }
		}

		public void AddOptions (List<string> options) {
			foreach (string s in options) this.options.Add(new OptionData(s));
		}

		public void ClearOptions () {
			options.Clear();
			val = 0;
		}

		// Nothing shows the caption here.
		public void RefreshShownValue () {
		}
	}
}
