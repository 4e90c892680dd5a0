/*
 * Randomizes a background decal's scale, rotation and vertex tint each time SetProps is called.
 * The SVG renderer is switched off at Start, so the tint written into the mesh's vertex colours is
 * what shows.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundItem : MonoBehaviour {

    [SerializeField]
    [Range(0, 180)]
    private int minRotation;
    [SerializeField]
    [Range(0, 180)]
    private int maxRotation;
    [SerializeField]
    [Range(0, 180)]
    private float baseRotationOffset;
    [SerializeField]
    private float minScale;
    [SerializeField]
    private float maxScale;

    private SVGImporter.SVGRenderer _renderer;
    private List<Color> colorCache = new List<Color>(128);

    public int decalsPerRoom;

    void Awake()
    {
        _renderer = GetComponent<SVGImporter.SVGRenderer>();
    }

    void Start()
    {
        _renderer.enabled = false;
    }

    public void SetProps()
    {
        float zeroRot = transform.localRotation.eulerAngles.z;
        // The scale is five times a random factor, so a range of 0.4 to 0.6 gives a uniform scale
        // between 2.0 and 3.0.
        transform.localScale = Vector3.one * 5.0f * Random.Range(minScale, maxScale);
        // The random angle is added to the current local z angle.
        transform.localRotation = Quaternion.AngleAxis(zeroRot + Random.Range(minRotation, maxRotation), Vector3.forward);


        Color color;
        // On a dark background the tint keeps the background hue at half saturation and full
        // value. Otherwise it is plain white.
        if (ColorManager.darkBG)
        {
            float H, S, V;
            Color.RGBToHSV(ColorManager.colorBG, out H, out S, out V);
            color = Color.HSVToRGB(H, 0.5f, 1f);
        }
        else
        {
            color = Color.white;
        }

        color.a = Random.Range(0.1f, 0.2f);
        if (ColorManager.darkBG)
        {
            color.a = Random.Range(0.01f, 0.025f);
        }

        // The alpha is shifted by -5% to +50% of itself, so a drawn 0.1 ends up between 0.095 and
        // 0.15.
        color.a += Random.Range(color.a * -0.05f, color.a * 0.5f);
      
        // Reading MeshFilter.mesh gives this object its own mesh instance, so the colour change
        // does not reach other objects that share the asset.
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        // The cached list is filled with one colour per vertex and overwritten in place, so no new
        // list is allocated for each call.
        mesh.GetColors(colorCache);

        for (int i = 0; i < colorCache.Count; ++i)
        {
            colorCache[i] = color;
        }

        mesh.SetColors(colorCache);
    }
}
