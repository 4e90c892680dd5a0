// Stands in for SVGImporter's SVGFrameAnimator: shows frames[frameIndex] on the SVGRenderer beside it.
using UnityEngine;

namespace SVGImporter {
	public class SVGFrameAnimator : MonoBehaviour {
		public SVGAsset[] frames = new SVGAsset[0];
		public float frameIndex;

		SVGRenderer target {
			get { return GetComponent<SVGRenderer>(); }
		}

		void LateUpdate () {
			SVGRenderer r = target;
			if (r == null || frames.Length == 0) return;
			int i = Mathf.Clamp((int)frameIndex, 0, frames.Length - 1);
			if (r.vectorGraphics != frames[i]) r.vectorGraphics = frames[i];
		}

		// Shown and hidden through the renderers, as parts without an animator are.
		public void SetVisible (bool visible) {
			SVGRenderer r = target;
			if (r != null) r.enabled = visible;
			MeshRenderer m = GetComponent<MeshRenderer>();
			if (m != null) m.enabled = visible;
		}

		public void SetColor (Color color, bool turnOnSVGs) {
			SVGRenderer r = target;
			if (r != null) r.color = color;
			if (turnOnSVGs) SetVisible(true);
		}

		public void SetOrder (int order) {
			SVGRenderer r = target;
			if (r != null) r.sortingOrder = order;
		}
	}
}
