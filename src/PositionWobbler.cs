/*
 * Moves the object's local position around its starting point with Perlin noise, using the same
 * time and noise scheme as the mesh wobbler applied to a single point. Update adds a fresh offset
 * to the fixed origin each frame, so offsets never accumulate.
 */
using UnityEngine;

public class PositionWobbler : MonoBehaviour
{
    //WHERE THE MAGIC HAPPENS
    Vector3 originalPos;
    private Transform _transform;

    //PERLIN NOISE INPUT
    float time;
    Vector3 noisePos;

    Vector3 offset = Vector3.zero;

    [SerializeField]
    private bool timeScaleIndependent;

    /// <summary>
    /// SelectGuideFlow rewrites these intensities at runtime to make buttons wobble more or less.
    /// </summary>
    public float intensityX = 1;
    public float intensityY = 1;
    public float resolution = 1;
    public float speed = 1;
    private float deltaTime;
    private float lastFrameTime;

    void Start()
    {
        _transform = transform;
        originalPos = _transform.localPosition;

        //SET VALUES
        noisePos = originalPos * resolution;
    }

    void Update()
    {
        //ADJUST AXES
        if (timeScaleIndependent)
        {
            deltaTime = Time.realtimeSinceStartup - lastFrameTime;
            lastFrameTime = Time.realtimeSinceStartup;
            time += deltaTime * speed;
        }
        else
        {
            time += Time.deltaTime * speed;
        }

        offset.x = Mathf.PerlinNoise(noisePos.x + time, noisePos.y) * intensityX;
        offset.y = Mathf.PerlinNoise(noisePos.x, noisePos.y + time) * intensityY;

        //SET
        _transform.localPosition = originalPos + offset;
    }
}
