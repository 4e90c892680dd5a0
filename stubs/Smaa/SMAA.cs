// Stands in for Smaa.SMAA (the SMAA anti-aliasing camera effect): only switched on and off.
using UnityEngine;

namespace Smaa {
	public class SMAA : MonoBehaviour { }
}
