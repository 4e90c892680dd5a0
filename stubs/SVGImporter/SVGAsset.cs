// Stands in for SVGImporter.SVGAsset (an imported SVG): art is blank here, only its name is kept.
namespace SVGImporter {
	public class SVGAsset : UnityEngine.Object { }
}
