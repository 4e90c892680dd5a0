/*
 * Passes its serialized pairs of theme class name and component to ControlMapper.ApplyTheme when
 * Start runs.
 */
using UnityEngine;

namespace Rewired.UI.ControlMapper {

	[AddComponentMenu("")] // don't show this
	public class ThemedElement : MonoBehaviour {

		[System.Serializable]
		public class ElementInfo {

			[SerializeField]
			private string _themeClass;

			[SerializeField]
			private Component _component;

			public string themeClass { get { return _themeClass; } }
			public Component component { get { return _component; } }
		}

		[SerializeField]
		private ElementInfo[] _elements;

		/// <summary>
		/// Runs only once, so later edits to _elements are not themed again.
		/// </summary>
		void Start() {
			ControlMapper.ApplyTheme(_elements);
		}
	}
}
