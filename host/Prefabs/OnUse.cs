using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host {
	/// <summary>
	/// Stands in for a UI element's persistent UnityEvent (onClick, onValueChanged): the input script's
	/// click/slider/toggle/dropdown actions call it. The action gets the element itself, so it works on clones;
	/// clones keep the serialized action key.
	/// </summary>
	public class OnUse : MonoBehaviour {
		static readonly List<Action<GameObject>> actions = new List<Action<GameObject>>();
		public int action = -1;

		public static void Hook (GameObject go, Action<GameObject> use) {
			actions.Add(use);
			go.AddComponent<OnUse>().action = actions.Count - 1;
		}

		public void Use () {
			actions[action](gameObject);
		}
	}
}
