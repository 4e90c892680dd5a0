using UnityEngine;
using Rewired;

public static class ControllerConnectionHandler {

	/// <summary>
	/// One connected controller shows the single Joy-Con instructions, any other count both.
	/// Only the select screen has the instructions.
	/// </summary>
	public static void Refresh () {
		int connected = 0;
		foreach (Rewired.Player p in ReInput.players.Players) {
			if (p.controllers.joystickCount > 0) {
				connected++;
			}
		}

		SelectScreenControllerInstructions instructions = Object.FindObjectOfType<SelectScreenControllerInstructions>();
		if (instructions != null) {
			instructions.SignalUpdate(connected == 1 ? ControllerCombination.SWITCH_SINGLE : ControllerCombination.SWITCH_BOTH);
		}
	}
}

namespace ControllerExtensions {
}
