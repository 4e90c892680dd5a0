// Stand-in for UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, Text): they keep their colour.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public abstract class Graphic : UIBehaviour {
		public virtual Color color { get; set; } = Color.white;
	}

	public abstract class MaskableGraphic : Graphic {
	}

	public class Image : MaskableGraphic {
	}

	public class Text : MaskableGraphic {
	}
}
