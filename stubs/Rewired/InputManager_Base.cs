// Stands in for Rewired's InputManager_Base (the Rewired Input Manager component) and its data: the action table
// (InputAction), the number of players and the map categories (InputMapCategory, enabled or not at start).
using System.Collections.Generic;
using Rewired.Platforms;
using Rewired.Utils.Interfaces;
using UnityEngine;

namespace Rewired {
	public class InputAction {
		public int id;
		public string name;
		public int categoryId;
	}

	public class InputMapCategory {
		public int id;
		public string name;
		public bool enabledAtStart = true;
	}

	public abstract class InputManager_Base : MonoBehaviour {
		public List<InputAction> actions = new List<InputAction>();
		public int playerCount;
		public List<InputMapCategory> mapCategories = new List<InputMapCategory>();

		protected EditorPlatform editorPlatform;
		protected bool isEditor;
		protected Platform platform;
		protected WebplayerPlatform webplayerPlatform;

		protected abstract void DetectPlatform ();
		protected abstract void CheckRecompile ();
		protected abstract IExternalTools GetExternalTools ();

		protected void Awake () {
			DetectPlatform();
			CheckRecompile();
			GetExternalTools();
			ReInput.Start(this);
		}
	}
}
