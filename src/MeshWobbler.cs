/*
 * Adds Perlin noise offsets to the x and y of every vertex of a shared mesh each frame, always
 * measured from a saved copy of the original vertices. Start polls once per frame until the
 * renderer's mesh filter has a mesh, while EnableExplicit does the same setup at once. Update does
 * nothing until one of these has set inited. DisableExplicit, OnDisable and OnApplicationQuit
 * write the original vertices back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MeshWobbler : MonoBehaviour
{
    //WHERE THE MAGIC HAPPENS
    Mesh mesh;
    Vector3[] vertices;
    Vector3[] originalVertices;

    //PERLIN NOISE INPUT
    float time;

    Vector3 offset = Vector3.zero;

    [SerializeField]
    private bool timeScaleIndependent;

    public float intensityX = 1;
    public float intensityY = 1;
    public float resolution = 1;
    public float speed = 1;
    private float deltaTime;
    private float lastFrameTime;
    private bool inited = false;

    IEnumerator Start ()
    {
        mesh = GetComponent<SVGImporter.SVGRenderer>().meshFilter.sharedMesh;

        while (mesh == null)
        {
            // Waits one frame per attempt, so the loop ends on the first frame the mesh exists.
            yield return null;
            mesh = GetComponent<SVGImporter.SVGRenderer>().meshFilter.sharedMesh;
        }

        inited = true;

        //SET VALUES
        vertices = mesh.vertices;
        // Reading mesh.vertices yields a new array, so originalVertices stays untouched while
        // vertices is rewritten every frame.
        originalVertices = mesh.vertices;
    }

    void Update ()
    {
        if (!inited)
            return;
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

        for (int i = 0; i < vertices.Length; i++)
        {
            // Resolution sets how far apart neighbouring vertices sample the noise. Time slides
            // the x sample for the x offset and the y sample for the y offset, so the two axes
            // drift independently.
            float x = originalVertices[i].x * resolution;
            float y = originalVertices[i].y * resolution;

            // PerlinNoise gives roughly 0 to 1, so the offset only goes one way. With intensityX
            // 1, a vertex moves between about 0 and 1 unit to the right of its original x.
            offset.x = Mathf.PerlinNoise(x + time, y) * intensityX;
            offset.y = Mathf.PerlinNoise(x, y + time) * intensityY;

            vertices[i].x = originalVertices[i].x + offset.x;
            vertices[i].y = originalVertices[i].y + offset.y;
        }

        //SET
        mesh.vertices = vertices;
    }

    public void EnableExplicit()
    {
        mesh = GetComponent<SVGImporter.SVGRenderer>().meshFilter.sharedMesh;
        inited = true;

        //SET VALUES
        vertices = mesh.vertices;
        originalVertices = mesh.vertices;
    }

    public void DisableExplicit()
    {
        // Restores the shared mesh before clearing inited, so it is not left deformed.
        mesh.vertices = originalVertices;
        inited = false;
    }

    void OnDisable()
    {
        if (originalVertices == null)
            return;

        mesh.vertices = originalVertices;
    }

    void OnApplicationQuit()
    {
        if (originalVertices == null || mesh == null)
            return;

        mesh.vertices = originalVertices;
    }
}
