/*
 * Replaces a placeholder sprite with an SVG plant chosen by the sprite's width and plants it on
 * the ground below. Awake reads the asset arrays, material and layer mask from DecalManager's
 * static fields, so DecalManager's Awake must run first. It also registers the child's object for
 * static batching. Start casts a ray downward and moves the child onto the surface.
 */
using SVGImporter;
using UnityEngine;

public class BigPlant : MonoBehaviour {

    private SVGRenderer _renderer;
    private Transform inner;
    private Transform _transform;

    SVGAsset[] small, medium, large, extraLarge;

    void Awake()
    {
        _transform = transform;
        small = DecalManager.smalls;
        medium = DecalManager.mediums;
        large = DecalManager.larges;
        extraLarge = DecalManager.extraLarges;

        inner = transform.GetChild(0);
        _renderer = inner.GetComponent<SVGRenderer>();
        SpriteRenderer mySpr = GetComponent<SpriteRenderer>();

        // The world width of the placeholder picks the size class. For example, a width of 3.5
        // falls between 2.9 and 4.2 and picks the medium array.
        float scaleX = mySpr.bounds.size.x;
        mySpr.enabled = false;

        SVGAsset[] svgArray;
        if (scaleX < 2.9f)
        {
            svgArray = small;
        }
        else if (scaleX < 4.2f)
        {
            svgArray = medium;
        }
        else if (scaleX < 5.8f)
        {
            svgArray = large;
        }
        else
        {
            svgArray = extraLarge;
        }

        _renderer.sortingOrder = 0;
        _renderer.vectorGraphics = svgArray[Random.Range(0, svgArray.Length)];
        _renderer.opaqueMaterial = DecalManager.BigPlantMaterial;
        _renderer.transparentMaterial = DecalManager.BigPlantMaterial;
        // DecalManager's Start combines every object in this list into one static batch.
        DecalManager.big_plant_meshes.Add(_renderer.gameObject);
    }

    void Start()
    {
        RaycastHit2D hit = Physics2D.Raycast(_transform.position, _transform.up * -1.0f, 10.0f, DecalManager.CanSpawnOn);
        // This is the mesh height divided by the parent's y scale. The graphic is sunk into the
        // surface by 5% of it, against the hit normal.
        float scaleY = _renderer.meshRenderer.bounds.size.y / _transform.localScale.y;
        Vector2 pos = hit.point - hit.normal * 0.05f * scaleY;
        // The inverse parent scale cancels the placeholder's stretch. For example, a parent x
        // scale of 4 gives the child an x scale of 0.25.
        inner.localScale = new Vector3(1.0f / _transform.localScale.x, 1.0f / _transform.localScale.y, 1.0f);
        inner.position = pos;

        _renderer.enabled = false;
        inner.GetComponent<MeshRenderer>().enabled = true;
    }
}
