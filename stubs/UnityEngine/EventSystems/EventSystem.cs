// Stand-in for UnityEngine.EventSystems (EventSystem, event data, handler interfaces, UIBehaviour):
// the current EventSystem keeps the selected object and calls ISelectHandler.OnSelect on it.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
	public abstract class UIBehaviour : MonoBehaviour {
	}

	public abstract class AbstractEventData {
	}

	public class BaseEventData : AbstractEventData {
		internal BaseEventData (EventSystem eventSystem) {
		}
	}

	public class PointerEventData : BaseEventData {
		internal PointerEventData (EventSystem eventSystem) : base(eventSystem) {
		}
	}

	public interface IEventSystemHandler {
	}

	public interface ISelectHandler : IEventSystemHandler {
		void OnSelect (BaseEventData eventData);
	}

	public interface IPointerEnterHandler : IEventSystemHandler {
		void OnPointerEnter (PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler {
		void OnPointerDown (PointerEventData eventData);
	}

	public class EventSystem : UIBehaviour {
		static readonly List<EventSystem> systems = new List<EventSystem>();

		public static EventSystem current {
			get {
				systems.RemoveAll(s => s == null);
				return systems.Count > 0 ? systems[0] : null;
			}
		}

		internal GameObject currentSelectedGameObject { get; private set; }

		void OnEnable () {
			if (!systems.Contains(this)) systems.Add(this);
		}

		void OnDisable () {
			systems.Remove(this);
		}

		public void SetSelectedGameObject (GameObject selected) {
			if (selected == currentSelectedGameObject) return;
			currentSelectedGameObject = selected;
			if (selected == null) return;
			// Only the new selection is told of the change in this stub, unlike Unity, which also
			// sends OnDeselect to the object losing the selection.
			foreach (Component c in selected.GetComponents<Component>())
				if (c is ISelectHandler h && (!(c is Behaviour b) || b.isActiveAndEnabled)) h.OnSelect(new BaseEventData(this));
		}
	}
}
