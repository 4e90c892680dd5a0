// Stands in for Rewired.Player: one controller's actions; the host or a test presses and releases them like a device.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired {
	public class Player {
		class ActionState {
			public bool held;
			public int pressFrame = int.MinValue;
			public float axis;
		}

		readonly Dictionary<string, ActionState> states = new Dictionary<string, ActionState>();
		readonly HashSet<int> disabledCategories = new HashSet<int>();

		public bool isPlaying { get; set; }
		public ControllerHelper controllers { get; private set; }

		internal Player () {
			controllers = new ControllerHelper(this);
		}

		internal void Reset (List<InputMapCategory> categories) {
			states.Clear();
			disabledCategories.Clear();
			foreach (InputMapCategory c in categories) {
				if (!c.enabledAtStart) disabledCategories.Add(c.id);
			}
			isPlaying = false;
		}

		// Input is polled at the start of a frame, so a press is seen in the frame after it.
		public void Press (string action) {
			ActionState s = State(action);
			if (!s.held) s.pressFrame = Time.frameCount;
			s.held = true;
		}

		public void Release (string action) {
			State(action).held = false;
		}

		public void SetAxis (string action, float value) {
			State(action).axis = value;
		}

		public bool GetButtonDown (string actionName) {
			ActionState s = Live(actionName, ReInput.FindAction(actionName));
			return s != null && Time.frameCount == s.pressFrame + 1;
		}

		public bool GetButtonDown (int actionId) {
			InputAction a = ReInput.FindAction(actionId);
			return a != null && GetButtonDown(a.name);
		}

		public bool GetButton (string actionName) {
			ActionState s = Live(actionName, ReInput.FindAction(actionName));
			return s != null && s.held;
		}

		public float GetAxis (string actionName) {
			ActionState s = Live(actionName, ReInput.FindAction(actionName));
			return s == null ? 0f : s.axis;
		}

		ActionState State (string action) {
			ActionState s;
			if (!states.TryGetValue(action, out s)) states[action] = s = new ActionState();
			return s;
		}

		// null when the action has no state or its map category is disabled
		ActionState Live (string name, InputAction action) {
			if (action != null && disabledCategories.Contains(action.categoryId)) return null;
			ActionState s;
			states.TryGetValue(name, out s);
			return s;
		}

		public sealed class ControllerHelper {
			public MapHelper maps { get; private set; }
			// Joysticks plugged in for this player; the host or a test connects them like devices.
			public int joystickCount { get; set; }

			internal ControllerHelper (Player player) {
				maps = new MapHelper(player);
			}

			public sealed class MapHelper {
				readonly Player player;

				internal MapHelper (Player player) {
					this.player = player;
				}

				public void SetMapsEnabled (bool state, int categoryId) {
					if (state) player.disabledCategories.Remove(categoryId);
					else player.disabledCategories.Add(categoryId);
				}
			}
		}
	}
}
