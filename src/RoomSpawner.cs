/*
 * Builds a level when the scene starts: a list of directions, typed in by hand or generated, is
 * walked step by step, and each step picks a room type from the directions around it, instantiates
 * a random prefab of that type on a grid of 40 by 20 world units and parents it here. Rooms are
 * mirrored for leftward travel, and some wall pieces are moved to meet the previous room, which
 * SpawnRoom remembers in lastRoom. After building, traps are swapped through TrapVersionControl,
 * the parallax layer is filled if one exists, and collected overlays are statically batched.
 */
using System.Collections.Generic;
using UnityEngine;
using SVGImporter;

public class RoomSpawner : MonoBehaviour
{
    public bool enableOverlays;

    [HideInInspector]
    public Dictionary<string, SVGAsset> roomOverlays = new Dictionary<string, SVGAsset>();
    [HideInInspector]
    public List<GameObject> overlaysList = new List<GameObject>();
    GameObject[] overlays;

    /// <summary>
    /// Requested room count, passed to RoomSequenceGenerator when no manual sequence is used; a
    /// manual sequence sets its own length.
    /// </summary>
    [Range(1,100)]
    [SerializeField]
    int totalRooms = 20;
    /// <summary>
    /// World size of one grid cell: grid position (2, -1) becomes (80, -20) in SpawnRoom.
    /// </summary>
    int roomWidth = 40;
    int roomHeight = 20;
    /// <summary>
    /// When set, the sequence string is parsed instead of generating one; only upper-case R, L, U
    /// and D count.
    /// </summary>
    [SerializeField]
    bool overrideSequence;
    [SerializeField]
    string sequence;

    [SerializeField]
    GameObject[] possibleRooms;

    [SerializeField]
    LayerMask levelLayer;
    [SerializeField]
    PhysicsMaterial2D levelPhysicsMaterial;
    /// <summary>
    /// Static copy set in Awake, so the material can be read through the class without a reference
    /// to this component.
    /// </summary>
    public static PhysicsMaterial2D LevelPhysicsMaterial;

    /// <summary>
    /// Last horizontal direction travelled; BuildLevel uses it to choose CCU or CCUTRANS and to
    /// mirror D rooms.
    /// </summary>
    Dir horizontalDir;

    /// <summary>
    /// Prefabs already picked, so the pickers try to avoid handing out the same prefab twice.
    /// </summary>
    List<Transform> roomsUsed = new List<Transform>();
    Dictionary<RoomType, List<Transform>> roomCupboard;

    /// <summary>
    /// When set, SpawnRoom records each grid cell in SPAWNED_POINTS and prints a warning when a
    /// cell is reused; the room is still spawned.
    /// </summary>
    [SerializeField]
    bool TEST_SEQUENCE = true;

    public int TotalRooms { get { return totalRooms; } }
    
    public enum RoomType { NONE, R,CCU, CONTINUEFROMUP, CCUTRANS, D, CTOP, CBOTTOM, START, FINISH }

    /// <summary>
    /// Previous spawned room and its type, read by SpawnRoom to line up walls between neighbours,
    /// so both are updated after every spawn.
    /// </summary>
    Transform lastRoom;
    RoomType lastType;

    void Awake()
    {
        LevelPhysicsMaterial = levelPhysicsMaterial;

    }

    // Use this for initialization
    void Start ()
    {
        // Sized to totalRooms here, but CombineMeshes replaces the array with the contents of
        // overlaysList.
        overlays = new GameObject[totalRooms];

        // Order matters: overlays are registered before rooms are built, traps are swapped only
        // once every room exists, and batching runs last, after all rooms are placed.
        GetOverlays();

        List<Dir> sequence = GenLevelFromSequence();

        BuildLevel(sequence);

        // Needs a TrapVersionControl on this GameObject; it walks this transform's children, which
        // are the rooms just spawned.
        GetComponent<TrapVersionControl>().UpdateRooms();

        ParallaxPopulator parallaxPopulator = FindObjectOfType<ParallaxPopulator>();
        if (parallaxPopulator != null)
        {
            parallaxPopulator.Populate(transform);
        }

        CombineMeshes();
    }

    List<Dir> GenLevelFromSequence()
    {
        RoomSequenceGenerator roomSequenceGenerator = GetComponent<RoomSequenceGenerator>();

        List<Dir> dirList;

        if (overrideSequence)
        {
            dirList = new List<Dir>();
            // Characters map one-for-one; anything else, including lower case or spaces, is
            // reported and skipped, so "RRxD" yields R, R, D.
            foreach (char c in sequence)
            {
                switch (c)
                {
                    case 'R':
                        dirList.Add(Dir.R);
                        break;
                    case 'L':
                        dirList.Add(Dir.L);
                        break;
                    case 'U':
                        dirList.Add(Dir.U);
                        break;
                    case 'D':
                        dirList.Add(Dir.D);
                        break;
                    default:
                        print("Unknown sequence character: " + c);
                        break;
                }
            }
        }
        else
        {
            dirList = roomSequenceGenerator.CreateSequence(totalRooms);
        }

        return dirList;
    }

    void CombineMeshes()
    {
        // StaticBatchingUtility.Combine merges the meshes of these objects with this GameObject as
        // the batch root; the SVGRenderer on each is then disabled.
        overlays = overlaysList.ToArray();
        StaticBatchingUtility.Combine(overlays, gameObject);

        foreach (GameObject overlay in overlaysList)
        {
            overlay.GetComponent<SVGRenderer>().enabled = false;
        }
    }

    void GetOverlays()
    {
        // Also publishes the serialized asset array through GamePrefs.overlays.
        GamePrefs.overlays = OVERLAYS;

        for (int i = 0; i < OVERLAYS.Length; i++)
        {
            SVGAsset asset = OVERLAYS[i];
            string name = asset.name;

            // Keyed by asset name; a repeated name makes Dictionary.Add throw and stops the rest
            // of Start.
            roomOverlays.Add(name, asset);
        }
    }

    [SerializeField]
    SVGAsset[] OVERLAYS;
    
    /// <summary>
    /// Picks a random prefab of the given type from the serialized lists; for R, CCU and START a
    /// non-empty override list replaces the normal list. NONE and any unlisted type print a message
    /// and return null.
    /// </summary>
    Transform GetRoomWithTypeFast(RoomType roomType)
    {
        List<Transform> roomList;

        switch (roomType)
        {
            case RoomType.CBOTTOM:
                roomList = R_CBOTTOM;
                break;
            case RoomType.CCU:
                roomList = CCU_OVERRIDE.Count == 0 ? R_CCU : CCU_OVERRIDE;
                break;
            case RoomType.CCUTRANS:
                roomList = R_CCUTRANS;
                break;
            case RoomType.CONTINUEFROMUP:
                roomList = R_CONTINUEFROMUP;
                break;
            case RoomType.CTOP:
                roomList = R_CTOP;
                break;
            case RoomType.D:
                roomList = R_D;
                break;
            case RoomType.FINISH:
                roomList = R_FINISH;
                break;                                
            case RoomType.R:
                roomList = R_OVERRIDE.Count == 0 ? R_R : R_OVERRIDE;
                break;
            case RoomType.START:
                roomList = START_OVERRIDE.Count == 0 ? R_START : START_OVERRIDE;
                break;
            default:
                print("What is this room? - " + roomType.ToString());
                return null;

        }

        {
            // Retries random picks while the pick is already used, giving up after as many tries
            // as the list has entries; picks repeat freely, so with 3 entries of which 2 are used
            // each try finds the free one with chance 1/3, and a used pick after the third try is
            // returned anyway. An empty list leaves no valid index.
            int max = roomList.Count;
            int attempts = 0;

            int index;
            Transform tempRoom;
            do
            {
                index = Random.Range(0, max);
                tempRoom = roomList[index];

                attempts++;
            }
            while (roomsUsed.Contains(tempRoom) && attempts < max);

            // Recorded even when it is a repeat, so roomsUsed can hold duplicates.
            roomsUsed.Add(tempRoom);

            return tempRoom;
        }
    }

    [SerializeField]
    List<Transform> R_CBOTTOM;
    [SerializeField]
    List<Transform> R_CCU;
    [SerializeField]
    List<Transform> R_CCUTRANS;
    [SerializeField]
    List<Transform> R_CONTINUEFROMUP;
    [SerializeField]
    List<Transform> R_CTOP;
    [SerializeField]
    List<Transform> R_D;
    [SerializeField]
    List<Transform> R_R;
    [SerializeField]
    List<Transform> R_START;
    [SerializeField]
    List<Transform> R_FINISH;

    /// <summary>
    /// Override lists: when non-empty, GetRoomWithTypeFast draws R, CCU or START rooms only from
    /// these.
    /// </summary>
    [SerializeField]
    List<Transform> R_OVERRIDE;
    [SerializeField]
    List<Transform> CCU_OVERRIDE;
    [SerializeField]
    List<Transform> START_OVERRIDE;

    /// <summary>
    /// Same random, used-avoiding pick as GetRoomWithTypeFast, but the list comes from the
    /// roomCupboard dictionary; a type without an entry prints a message and returns null.
    /// </summary>
    Transform GetRoomWithType(RoomType roomType)
    {
        List<Transform> roomList;

        roomCupboard.TryGetValue(roomType, out roomList);

        if (roomList == null)   
        {
            print("Need to specify a room of type " + roomType.ToString());
            return null;
        }
        else
        {
            int max = roomList.Count;
            int attempts = 0;

            int index;
            Transform tempRoom;
            do
            {
                index = Random.Range(0, max);
                tempRoom = roomList[index];

                attempts++;
            }
            while (roomsUsed.Contains(tempRoom) && attempts < max);

            roomsUsed.Add(tempRoom);

            return tempRoom;
        }
    }

    

    /// <summary>
    /// Walks the direction list keeping a grid position in room units, one spawn per step except
    /// that an up step also consumes the horizontal step after it. Entry 0 only sets the starting
    /// facing; the START room always sits at the origin. Example R, D, D, L, L: START at (0,0); R
    /// before D gives CTOP at (1,0); D before D gives D at (1,-1); D before L gives a mirrored
    /// CBOTTOM at (1,-2); the final L gives a mirrored FINISH at (0,-2).
    /// </summary>
    void BuildLevel(List<Dir> sequence)
    {
        Vector2 pos = Vector2.zero;
        bool flipped = false;

        horizontalDir = sequence[0];
        SpawnRoom(RoomType.START, Vector2.zero, horizontalDir == Dir.L, Dir.R);

        for (int i = 1; i < sequence.Count; i++)
        {
            Dir dir = sequence[i];
            RoomType type = RoomType.NONE;
           
            switch (dir)
            {
                case Dir.R:
                    flipped = false;
                    horizontalDir = Dir.R;
                    // The last entry always becomes FINISH, one cell further along, whatever came
                    // before.
                    if (i == sequence.Count - 1)
                    {                       // ## FINISH
                        type = RoomType.FINISH;
                        pos.x += 1;
                        SpawnRoom(type, pos, false, Dir.R);
                    }
                    else                    // ## TRANSITIONS
                    {
                        // Looks one entry ahead: a coming D needs a top-corner room, a coming U a
                        // climbing room; i + 1 exists here because the last index took the FINISH
                        // branch.
                        Dir nextDir = sequence[i + 1];
                        type = RoomType.R;

                        if (nextDir == Dir.D)
                        {
                            type = RoomType.CTOP;

                            pos.x += 1;
                            SpawnRoom(type, pos, flipped, Dir.R);

                        }
                        else if (nextDir == Dir.U)
                        {
                            type = RoomType.CCU;

                            // Two entries ahead is the heading after the climb; if it differs from
                            // the current heading the path turns back, so the transition variant
                            // is used, which also claims the cell above in the overlap check. An
                            // entry at i + 2 must exist, so a U must be followed by a horizontal
                            // step.
                            if (sequence[i + 2] != horizontalDir)
                            {
                                type = RoomType.CCUTRANS;
                            }

                            pos.x += 1;
                            SpawnRoom(type, pos, flipped, Dir.R);
                        }
                        else
                        {
                            pos.x += 1;
                            SpawnRoom(type, pos, flipped, Dir.R);
                        }
                    }

                    break;
                case Dir.L:
                    // Mirror of the R case: same room types, moving left with the room mirrored.
                    flipped = true;
                    horizontalDir = Dir.L;
                    if (i == sequence.Count - 1)
                    {                       // ## FINISH
                        type = RoomType.FINISH;
                        pos.x -= 1;
                        // FINISH is always mirrored here, matching the leftward heading.
                        SpawnRoom(type, pos, true, Dir.R);
                    }
                    else                    // ## TRANSITIONS
                    {
                        Dir nextDir = sequence[i + 1];
                        type = RoomType.R;

                        if (nextDir == Dir.D)
                        {
                            type = RoomType.CTOP;

                            pos.x -= 1;
                            SpawnRoom(type, pos, flipped, Dir.R);

                        }
                        else if (nextDir == Dir.U)
                        {
                            type = RoomType.CCU;

                            if (sequence[i + 2] != horizontalDir)
                            {
                                type = RoomType.CCUTRANS;
                            }

                            pos.x -= 1;
                            SpawnRoom(type, pos, flipped, Dir.R);
                        }
                        else
                        {
                            pos.x -= 1;
                            SpawnRoom(type, pos, flipped, Dir.R);
                        }
                    }

                    break;
                case Dir.U:
                    // The up step and the horizontal step after it become one CONTINUEFROMUP room
                    // one row up and one column over; any next value other than R counts as left.
                    // Example at (1,0) with next R: room at (2,1), and i++ skips that R.
                    Dir next = sequence[i + 1];

                    type = RoomType.CONTINUEFROMUP;
                    pos.y += 1;
                    pos.x += next == Dir.R ? 1 : -1;

                    flipped = next == Dir.L;
                    SpawnRoom(type, pos, flipped, Dir.R);
                    i++;
                                      
                    break;
                case Dir.D:
                    // A D needs a following entry. D then D stacks a plain D room one row down,
                    // mirrored by the current heading; D then a horizontal places a CBOTTOM one
                    // row down facing the new heading, and that horizontal entry still gets its
                    // own room on the next iteration.
                    Dir next2 = sequence[i + 1];
                   
                    if (next2 == Dir.D)
                    {
                        type = RoomType.D;
                        pos.y -= 1;
                        flipped = horizontalDir == Dir.L;
                        SpawnRoom(type, pos, flipped, Dir.R);
                    }
                    else
                    {
                        type = RoomType.CBOTTOM;

                        pos.y -= 1;
                        flipped = next2 == Dir.L;
                        SpawnRoom(type, pos, flipped, next2);
                    }

                    break;
                default:
                    print("Unknown direction: " + dir.ToString());
                    break;
            }
        }
    }

    /// <summary>
    /// Spawn a room with the given type at the given grid position
    /// </summary>
    /// <param name="type"></param>
    /// <param name="pos"></param>
    /// <param name="flip">mirror the room horizontally</param>
    void SpawnRoom(RoomType type, Vector2 pos, bool flip = false, Dir TRANSITIONDIR = Dir.R)
    {
        if (TEST_SEQUENCE)
        {
            if (SPAWNED_POINTS.Contains(pos)) { print("GIVEN SEQUENCE IS INVALID! YOU HAVE AN OVERLAP"); }

            SPAWNED_POINTS.Add(pos);
            // A CCUTRANS room also reserves the cell above it.
            if (type == RoomType.CCUTRANS)
            {
                SPAWNED_POINTS.Add(pos + Vector2.up);
            }
        }

        Transform roomTransform = GetRoomWithTypeFast(type);

        // Grid to world: (1, -2) becomes (40, -40).
        pos.x *= roomWidth;
        pos.y *= roomHeight;

        Transform spawnedRoom = Instantiate(roomTransform, pos, Quaternion.identity);
        spawnedRoom.parent = gameObject.transform;

        spawnedRoom.GetComponent<Room>().type = type;

        // Mirroring uses a negative x scale, which later code tests as localScale.x == -1.
        if (flip)
        {
            Vector2 scale = spawnedRoom.localScale;
            scale.x *= -1;
            spawnedRoom.localScale = scale;
        }

        if (type == RoomType.CBOTTOM) // moving bottom wall to fit with above bottoms
        {
            Transform sideWall = spawnedRoom.Find("SIDEWALL");

            Vector3 lastLeft;
            Vector3 lastRight;

            // Needs lastRoom, so a CBOTTOM cannot be the first room spawned. A D room keeps its
            // END L and END R markers directly under its root, other rooms under SIDEWALL;
            // TransformPoint of a direct child's localPosition gives the same world point as its
            // position.
            if (lastRoom.GetComponent<Room>().type == RoomType.D)
            {
                lastLeft = lastRoom.TransformPoint(lastRoom.transform.Find("END L").transform.localPosition);
                lastRight = lastRoom.TransformPoint(lastRoom.transform.Find("END R").transform.localPosition);
            }
            else
            {
                lastLeft = lastRoom.transform.Find("SIDEWALL").Find("END L").position;
                lastRight = lastRoom.transform.Find("SIDEWALL").Find("END R").position;
            }

            Vector3 lastPos = lastRight;

            // Chooses which of the previous room's end markers to meet: when the previous room is
            // mirrored its END L and END R have swapped world sides, so the other marker is taken;
            // the target is then pushed one unit along spawnedRoom.right, forward when this room
            // is mirrored and backward otherwise.
            if (flip)
            {
                lastPos = lastRoom.transform.localScale.x == -1 ? lastLeft : lastRight;
                lastPos += spawnedRoom.right;
            }
            else
            {
                lastPos = lastRoom.transform.localScale.x == -1 ? lastRight : lastLeft;
                lastPos -= spawnedRoom.right;
            }

            // Local corner (-20, 10) of this room in world space; under mirroring it lands on the
            // right side. The side wall is moved by this corner's x distance from the target, e.g.
            // corner x 20 and target x 25 give diff -5, so the wall moves 5 to the right.
            Vector3 sideWallPos = spawnedRoom.TransformPoint(new Vector3(-roomWidth * 0.5f, roomHeight * 0.5f));

            float diff = sideWallPos.x - lastPos.x;
          
            Vector3 fixedPos = sideWall.position;
            fixedPos.x -= diff;

            sideWall.position = fixedPos;

            // Occluder adjust
            Transform occluder = spawnedRoom.Find("OCCLUDER");
            // The occluder spans the gap the wall move opened, plus 1.25: for diff -5 it is 6.25
            // wide and one room high, nudged 0.25 left and lowered 10 on z.
            occluder.localScale = new Vector3(Mathf.Abs(diff) + 1.25f, roomHeight, 1);
            occluder.localPosition += Vector3.left * 0.25f;
            occluder.localPosition -= Vector3.forward * 10;

            // Reparented after positioning, keeping its world position; it now sits under
            // Collision, which TrapVersionControl scans for polygon colliders.
            sideWall.parent = spawnedRoom.Find("Collision");
        }

        // When a shaft of D rooms starts under a top-corner room, that room's side wall is shifted
        // by the difference in collider-bound widths: a previous width of 42 and a new one of 38
        // move it 4 toward negative local x, and the sidewall overlay, if any, follows in world
        // space.
        if (type == RoomType.D && lastType == RoomType.CTOP)
        {
            Transform sidewall = lastRoom.Find("SIDEWALL");

            Vector3 lastBounds = GetRoomColliderBounds(lastRoom);
            Vector3 newBounds = GetRoomColliderBounds(spawnedRoom);

            Vector2 newPos = sidewall.localPosition;
             newPos.x -= lastBounds.x - newBounds.x;

             sidewall.localPosition = newPos;

            Transform overlay = lastRoom.Find("Sidewall Overlay");
            if (overlay != null)
            {
                overlay.transform.position = sidewall.position;
            }

        }

        // Updated before Initialize so the next spawn compares against this room; Initialize runs
        // after all mirroring and wall moves.
        lastRoom = spawnedRoom;
        lastType = type;

        spawnedRoom.GetComponent<Room>().Initialize();
    }

    /// <summary>
    /// Returns only the size of a box that starts at the average collider position and grows to
    /// take in every non-trigger collider; trigger colliders count toward the average but not the
    /// box. A room with no colliders divides zero by zero, giving NaN.
    /// </summary>
    Vector3 GetRoomColliderBounds(Transform room)
    {
        Collider2D[] cols = room.GetComponentsInChildren<Collider2D>();

        Vector3 avg = Vector3.zero;
        for (int i = 0; i < cols.Length; i++)
        {
            avg += cols[i].transform.position;
        }
        avg.x /= cols.Length;
        avg.y /= cols.Length;

        Bounds b = new Bounds(avg, Vector3.zero);

        for (int i = 0; i < cols.Length; i++)
        {
            Collider2D col = cols[i];
            if (!col.isTrigger)
            {
                b.Encapsulate(col.bounds);
            }
            
        }

        return b.size;
    }

    #region Test sequence

    /// <summary>
    /// Grid cells claimed so far, filled only while TEST_SEQUENCE is set.
    /// </summary>
    List<Vector2> SPAWNED_POINTS = new List<Vector2>();

    #endregion Test sequence

}
