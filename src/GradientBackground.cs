/*
 * Draws a two-colour gradient behind the scene with an extra camera. Start removes a chosen layer
 * from this camera and the main camera. It then creates an orthographic camera one depth lower
 * that renders only that layer, and builds a coloured, randomly rotated quad on it. SetColors only
 * stores colours, which are used when Start builds the mesh.
 */
using UnityEngine;
using Smaa;
public class GradientBackground : MonoBehaviour
{

    [SerializeField]
    private Material mat;

    [HideInInspector]
    public Color topColor = Color.white;
    [HideInInspector]
    public Color bottomColor = Color.white;

    [HideInInspector]
    public int gradientLayer = 25;

    // Use this for initialization
    private void Start()
    {
        // At quality level index 1 the SMAA component on this object is switched off.
        if (QualitySettings.GetQualityLevel() == 1)  {
            base.GetComponent<SMAA>().enabled = false;
        }

        // A layer mask has 32 bits, so the shift below must stay within 0–31.
        this.gradientLayer = Mathf.Clamp(gradientLayer, 0, 31);

        // Clearing only depth keeps the gradient that the lower camera drew first.
        base.GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
        base.GetComponent<Camera>().cullingMask &= ~(1 << gradientLayer);
        Camera.main.cullingMask &= ~(1 << gradientLayer);

        Camera propsCamera = new GameObject("Gradient Cam", new System.Type[] {
            typeof(Camera)
        }).GetComponent<Camera>();
        propsCamera.depth = base.GetComponent<Camera>().depth - 1f;
        propsCamera.cullingMask = 1 << gradientLayer;
        propsCamera.orthographic = true;
        propsCamera.clearFlags = CameraClearFlags.SolidColor;
        propsCamera.renderingPath = RenderingPath.VertexLit;
        propsCamera.gameObject.isStatic = true;

        Mesh mesh = new Mesh();
        // The quad is a square extending 2.5 orthographic sizes each way, leaving margin for the
        // random rotation.
        float height = propsCamera.orthographicSize * 2.5f;
        float width = height;
        mesh.vertices = new Vector3[] {
                new Vector3(-width, height, 1f), // top left      0
	            new Vector3(width, height, 1f),  // top right     1
	            new Vector3(-width, -height, 1f), // bottom left   2
	            new Vector3(width, -height, 1f),  // bottom right  3
            };
        // The upper vertices take topColor and the lower ones take bottomColor, which gives the
        // vertical gradient.
        mesh.colors = new Color[] {
                topColor, topColor,
                bottomColor, bottomColor
            };
        // Two triangles, 0-1-2 and 3-2-1, share the 1–2 diagonal.
        mesh.triangles = new int[] { 0, 1, 2, 3, 2, 1 };

        GameObject plane = new GameObject("GradientPlane", new System.Type[] {
                typeof(MeshFilter),
                typeof(MeshRenderer)
            });
        plane.GetComponent<MeshFilter>().mesh = mesh;
        plane.GetComponent<Renderer>().material = this.mat;
        plane.layer = gradientLayer;
        // When forward is the z axis, this is a random roll about z, so the gradient's direction
        // changes on each load.
        plane.transform.localEulerAngles = base.transform.forward * UnityEngine.Random.Range(0f, 360f);
        plane.isStatic = true;
    }

    public void SetColors(Color bottom, Color top)
    {
        this.topColor = top;
        this.bottomColor = bottom;
    }

}
