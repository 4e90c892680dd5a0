/*
 * Scatters pooled decals along the surface underneath a scaled area marker. InitStateAtLevelGen
 * picks a decal type from tags and sets the jitter values. It then casts paired rays down across
 * the marker's width to collect surface points and averaged normals. Init runs on every OnEnable
 * and starts InitPart, which pulls decals from ObjectPool and places them at those points one
 * batch per frame. DisableSelf pushes the recorded decals back to the pool. The points are sampled
 * only while raycasts is empty, so later enables reuse them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SVGImporter;

public class DecalArea : MonoBehaviour {

    [SerializeField]
    private List<Transform> decals;
    [SerializeField]
    [Range(0f, 0.9f)]
    private float density;
    [SerializeField]
    [Range(0f, 1f)]
    private float rootJitter;
    [SerializeField]
    private float scaleMin = 0.5f;
    [SerializeField]
    private float scaleMax = 1.0f;
    [SerializeField]
    [Range(0f, 90f)]
    private float angleJitter;
    [SerializeField]
    [Range(0f, 1f)]
    private float depthJitter;
    [SerializeField]
    [Range(0f, 1f)]
    private float spawnChance = 1.0f;

    private Transform _transform;
    /// <summary>
    /// Each cast pair adds one entry here, so a non-empty list means the area has already been
    /// sampled.
    /// </summary>
    private List<RaycastHit2D> raycasts = new List<RaycastHit2D>();
    private List<Vector2> norms = new List<Vector2>(20), points = new List<Vector2>(20);
    LayerMask canSpawnOn;
    private TYPE decal_type;
    private bool firstInit = true;
    private List<Transform> ownDecals = new List<Transform>(20);
    
    private Vector3 scaler = Vector3.one;
    private Vector3 fwd;
    private Vector3 startPoint = Vector3.zero;
    private Vector3 norm = Vector3.zero;
    private Transform objectLayer;

    /// <summary>
    /// Both rays share this one-element buffer, so each hit is copied out before the next cast
    /// overwrites it.
    /// </summary>
    RaycastHit2D[] results = new RaycastHit2D[1];

    /// <summary>
    /// Placement is spread over about this many frames.
    /// </summary>
    const int SPREAD_OVER_FRAMES = 5;

    private enum TYPE
    {
        Flatgrass, Slippy, Plant
    }

    public void InitStateAtLevelGen()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        _transform = transform;

        decal_type = TYPE.Plant;

        if (_transform.parent.CompareTag("Flatgrass"))
        {
            decal_type = TYPE.Flatgrass;
        }
        // The own Slippy tag is checked after the parent Flatgrass tag, so it wins when both are
        // present.
        if (_transform.CompareTag("Slippy"))
        {
            decal_type = TYPE.Slippy;
        }
        // Only Plant areas get randomized values. For example, density is drawn from 0.45 to 0.75
        // and decal scale falls between 0.1 and 0.3.
        if (decal_type != TYPE.Flatgrass && decal_type != TYPE.Slippy)
        {
            spawnChance = Random.Range(0.6f, 1.0f);
            density = Random.Range(0.45f, 0.75f);
            rootJitter = Random.Range(0.3f, 0.6f);
            angleJitter = Random.Range(3, 9);
            depthJitter = Random.Range(0.1f, 0.3f);
            scaleMin = Random.Range(0.1f, 0.1f);
            scaleMax = 0.3f;
        }
        if (decal_type == TYPE.Slippy)
        {
            density = 0.1f;
        }
        canSpawnOn = LayerMask.GetMask("Level");

        fwd = _transform.forward;

        if (raycasts.Count == 0)
        {
            // For example, a local x scale of 6 and a density of 0.5 give ceil(6 / 0.5) = 12 rays.
            int rayCount = Mathf.CeilToInt(_transform.localScale.x / (1f - density));
            // The step is in local units. With the same numbers it is 0.5 / 6 ≈ 0.083, so 12 rays
            // start at the left edge (-0.5) and span the full local width of 1.
            float jump = (1f - density) / _transform.localScale.x;
            float jumpHalf = 0.05f;
            for (int i = 0; i < rayCount; i++)
            {
                Vector3 startA = _transform.TransformPoint((Vector3.left * 0.5f) + (Vector3.up * 0.5f) + (Vector3.right * (jump * i)));
                Vector3 dir = (_transform.up * -1.0f);
                RaycastHit2D hit;
                int numResults;
                // The pair sits 0.05 world units either side of the sample point. Each ray is cast
                // downward from the top edge for a length equal to the local y scale.
                numResults = Physics2D.RaycastNonAlloc(startA - (_transform.right * jumpHalf), dir, results, _transform.localScale.y, canSpawnOn);
                hit = results[0];
                RaycastHit2D hit2;
                int numResults2;
                numResults2 = Physics2D.RaycastNonAlloc(startA + (_transform.right * jumpHalf), dir, results, _transform.localScale.y, canSpawnOn);
                hit2 = results[0];
                raycasts.Add(hit);
                // A point is kept only if both rays hit non-trigger colliders, and then only with
                // probability spawnChance. The two hits are averaged into one point and one
                // normal.
                if (numResults > 0 && numResults2 > 0 && !hit.collider.isTrigger && !hit2.collider.isTrigger)
                {
                    if (Random.Range(0f, 1f) < spawnChance)
                    {
                        norms.Add((hit.normal + hit2.normal) * 0.5f);
                        points.Add((hit.point + hit2.point) * 0.5f);
                    }
                }
            }

            // An empty prefab list falls back to the two foliage prefabs that DecalManager chose.
            if (decals.Count == 0)
            {
                decals = DecalManager.plants;
            }

            objectLayer = _transform.parent;
        }
    }

    public IEnumerator InitPart()
    {
        int needed = norms.Count;
        int found = 0;
        // The integer division makes, for example, 23 points give 4 per frame, which takes 6
        // frames. Fewer than 5 points give a batch of 1.
        int batch = Mathf.Max(1, Mathf.FloorToInt(needed / SPREAD_OVER_FRAMES));

        while (found < needed)
        {
            for (int i = found; i < Mathf.Min(found + batch, needed); i++)
            {
                int r = Random.Range(0, decals.Count);

                Transform decal = decals[r];
                Transform newDecal = ObjectPool.Pull(decal);
                ownDecals.Add(newDecal);

                Vector3 p = points[i];
                startPoint.x = p.x;
                startPoint.y = p.y;

                Vector2 n = norms[i];
                norm.x = n.x;
                norm.y = n.y;
                // rootMove slides the point along the surface tangent (-n.y, n.x) by up to half of
                // rootJitter either way. depthMove then pushes it into the surface, against the
                // normal, by up to depthJitter.
                float rootMove = Random.Range(-rootJitter * 0.5f, rootJitter * 0.5f);
                startPoint.x += -norm.y * rootMove;
                startPoint.y += norm.x * rootMove;

                float depthMove = Random.Range(0f, depthJitter);
                startPoint.x -= norm.x * depthMove;
                startPoint.y -= norm.y * depthMove;

                // In Slippy areas z is never written, so it keeps the field's initial value of 0.
                // Other types get a depth between 0.7 and 1.3.
                if (decal_type != TYPE.Slippy)
                {
                    startPoint.z = 1f + Random.Range(-0.3f, 0.3f);
                }

                newDecal.position = startPoint;
                // The normal is tilted by up to angleJitter degrees about the forward vector
                // captured at level generation, and the decal's up axis is aligned to it.
                Vector2 norm3d = (Quaternion.AngleAxis(Random.Range(-angleJitter, angleJitter), fwd) * norm);
                newDecal.up = norm3d;

                float scale = Random.Range(scaleMin, scaleMax);
                scaler.x = scaler.y = scaler.z = scale;
                newDecal.localScale = scaler;

                Pushable pushable = newDecal.GetComponent<Pushable>();
                if (pushable != null)
                {
                    // Init records the current up axis as the push spring's rest direction, so it
                    // must run after the position and up are set. It also rebuilds localScale from
                    // the decal's own stored scale.
                    pushable.Init();
                }
            }

            found += batch;
            yield return null;
        }
    }


    public void Init()
    {
        // Clearing forgets any decals pulled earlier, so DisableSelf only returns those pulled by
        // the newest InitPart.
        ownDecals.Clear();
        StartCoroutine(InitPart());
        firstInit = false;
    }

    void OnEnable()
    {
        // When this runs before InitStateAtLevelGen, norms is empty and InitPart places nothing.
        Init();
    }

    private IEnumerator WaitThenInit()
    {
        while (DecalManager.plants == null)
        {
            yield return null;
        }
        Init();
    }

    public void DisableSelf()
    {
        // With an empty pool the pulled decals are left where they are.
        if (ObjectPool.GetPoolSize() == 0)
        {
            return;
        }

        for (int i = 0; i < ownDecals.Count; i++)
        {
            ObjectPool.Push(ownDecals[i]);
        }
    }
}
