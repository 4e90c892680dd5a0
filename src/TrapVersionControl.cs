/*
 * Replaces trap objects inside each room under this transform with new copies of the prefabs
 * assigned here, copying the settings each kind needs and deactivating the originals, then resets
 * room polygon colliders to cached shapes. RoomSpawner calls UpdateRooms once after building the
 * level; the first call builds the collider cache from simpleTiles, keyed by object name.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrapVersionControl : MonoBehaviour {

    [Header("Traps")]
    [SerializeField]
    Transform booster;
    [SerializeField]
    Transform flatgrass;
    [SerializeField]
    Transform seedSwitch;
    [SerializeField]
    Transform slamSwitch;
    [SerializeField]
    Transform slamSwitchTarget;

    [SerializeField]
    Transform[] simpleTiles;
    /// <summary>
    /// Guards the one-time cache build; it is set before the loop, so a build that throws is not
    /// retried.
    /// </summary>
    bool hasInitialized = false;
    
    void Initialize()
    {
        hasInitialized = true;
        foreach (Transform tf in simpleTiles)
        {
            // Keyed by tile name; two tiles with the same name make Add throw.
            simpleTileColliders.Add(tf.name, tf.GetComponent<PolygonCollider2D>().points);
        }
    }

    Dictionary<string, Vector2[]> simpleTileColliders = new Dictionary<string, Vector2[]>();

    public void UpdateRooms()
    {
        if (!hasInitialized)
        {
            Initialize();
        }

        foreach (Transform room in transform)
        {
            // Rooms without an Objects child are skipped entirely, including the collider step
            // below.
            Transform objectContainer = room.Find("Objects");
            if (objectContainer == null)
            {
                continue;
            }

            // Each kind is collected before any copies are made, so new instances are not visited
            // again in its loop; GetComponentsInChildren without arguments returns only active
            // components.
            Booster[] boosters = objectContainer.GetComponentsInChildren<Booster>();
            if (boosters.Length > 0)
            {
                foreach (Booster b in boosters)
                {
                    // The copy takes the old booster's position, rotation and parent, its Graphic
                    // takes the rotation of any BOOSTER child, and the strength range is carried
                    // over.
                    Transform newBooster = Instantiate(booster, b.transform.position, b.transform.rotation, b.transform.parent);
                    Booster newB = newBooster.GetComponent<Booster>();

                    Transform child = b.transform.Find("BOOSTER");
                    if (child != null)
                    {
                        newBooster.Find("Graphic").rotation = child.rotation;
                    }
                    
                    newB.minStrength = b.minStrength;
                    newB.maxStrength = b.maxStrength;

                    b.gameObject.SetActive(false);
                }
            }

            Flatgrass[] flatgrasses = objectContainer.GetComponentsInChildren<Flatgrass>();
            if (flatgrasses.Length > 0)
            {
                foreach (Flatgrass f in flatgrasses)
                {
                    Transform newFlatgrass = Instantiate(flatgrass, f.transform.position, f.transform.rotation, f.transform.parent);
                    f.gameObject.SetActive(false);
                }
            }

            SeedSwitch[] seedSwitches = objectContainer.GetComponentsInChildren<SeedSwitch>();
            if (seedSwitches.Length > 0)
            {
                foreach (SeedSwitch s in seedSwitches)
                {
                    // Switches also keep their local scale, so a flipped or resized switch stays
                    // that way.
                    Transform newSwitch = Instantiate(seedSwitch, s.transform.position, s.transform.rotation, s.transform.parent);
                    newSwitch.transform.localScale = s.transform.localScale;
                    s.gameObject.SetActive(false);
                }
            }


            SlamSwitchTarget[] slamSwitchTargets = objectContainer.GetComponentsInChildren<SlamSwitchTarget>();
            if (slamSwitchTargets.Length > 0)
            {
                foreach (SlamSwitchTarget s in slamSwitchTargets)
                {
                    Transform newTarget = Instantiate(slamSwitchTarget, s.transform.position, s.transform.rotation, s.transform.parent);
                    newTarget.localScale = s.transform.localScale;

                    // Settings are copied before Init so Init runs with the original's ease type,
                    // parameters and delay.
                    SlamSwitchTarget tar = newTarget.GetComponent<SlamSwitchTarget>();
                    tar.easeType = s.easeType;
                    tar.parameters = s.parameters;
                    tar.switchDelay = s.switchDelay;

                    tar.Init();

                    s.gameObject.SetActive(false);
                }
            }

            SlamSwitch[] slamSwitches = objectContainer.GetComponentsInChildren<SlamSwitch>();
            if (slamSwitches.Length > 0)
            {
                // Slam switches are only deactivated; no replacement is spawned.
                foreach (SlamSwitch s in slamSwitches)
                {
                    s.gameObject.SetActive(false);
                }
            }
            

            // Simple tile colliders
            Transform col = room.Find("Collision");
            // Needs a Collision child in every room that has Objects.
            PolygonCollider2D[] polyColliders = col.GetComponentsInChildren<PolygonCollider2D>();

            foreach (PolygonCollider2D pc in polyColliders)
            {
                // The name up to the first space picks the cached shape: "Tile (3)" looks up
                // "Tile"; colliders with no cached match keep their path, and SetPath replaces
                // only path 0.
                string prefabName = pc.name.Split(' ')[0];
                Vector2[] points;

                if (simpleTileColliders.TryGetValue(prefabName, out points))
                {
                    pc.SetPath(0, points);
                }
            }
         }

    }
}
