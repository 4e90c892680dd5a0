using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Activates its object layer when the camera comes near, disables it after the camera has been
/// away about a second, and derives endPos from the room type.
/// </summary>
public class Room : MonoBehaviour {  
    
    [HideInInspector]
    public RoomSpawner.RoomType type;
    [HideInInspector]
    public Vector2 endPos;
    [HideInInspector]
    public int roomIndex;

    private Vector3 pos; //where the room is.
    [HideInInspector]
    public Transform objectLayer; //this is the transform that holds all the walls and decorative objects.
    private List<Player> playersInRoom = new List<Player>();
    private Camera mainCamera;
    private SmoothCamera cam;
    private Transform camTransform;

    private bool areObjectsActive;
    private bool listeningForDisable; //true once room objects have left the camera
    private DecalArea[] decalAreas; //holds all of this room's DecalAreas. These will be disabled one by one! Essential to performance. 

    private float countdown;
    private const float listenFreq = 1f/30f; //60 fps is a little slow for the camera disable checks. 30 fps is best.
    private const int roomWidth = 20, roomHeight = 10;

    private const int SPREAD_OVER_FRAMES = 2; //for the scattered disable process.

  /// <summary>
  /// Objects must be found in Awake, because Initialize may run before Start and uses objectLayer
  /// for retagging.
  /// </summary>
  private void Awake() {
        objectLayer = transform.Find("Objects");
        GameManager.TOTAL_ROOMS_SPAWNED++;
    }

    private void Start() {
        if (objectLayer != null) {
            areObjectsActive = false;
            objectLayer.gameObject.SetActive(false);
            // Cached once, so ScatteredDisable always works through the same array even after
            // objects move or change.
            decalAreas = objectLayer.GetComponentsInChildren<DecalArea>(true);
            for (int i = 0; i < decalAreas.Length; i++) {
                decalAreas[i].InitStateAtLevelGen(); //stores the state of the area for ScatteredDisable.
            }
            Flatgrass[] grassTiles = objectLayer.GetComponentsInChildren<Flatgrass>(true);
            for (int i = 0; i < grassTiles.Length; i++) {
                grassTiles[i].InitStateAtLevelGen(); //stores the state of the area for ScatteredDisable.
            }
        }
        pos = transform.position;
        // Polling starts at zero delay, so a room spawned under the camera switches on during its
        // first check.
        if (objectLayer != null)
            InvokeRepeating("ListenForEnable", 0f, listenFreq); //keep an eye on each room's status!!!! 30 fps.
    }

    private void InitStartRoom() {
        // The start room needs children SP1 to SP4. More than four unspawned players would index
        // past this array.
        Vector3[] spawnPoints = new Vector3[4] { transform.Find("SP1").position, transform.Find("SP2").position, transform.Find("SP3").position, transform.Find("SP4").position };
        for (int i = 0; i < GameManager.unspawnedPlayers.Count; i++) {
            GameManager.unspawnedPlayers[i].transform.position = spawnPoints[i];
        }
        GameObject.FindWithTag("Gift").transform.position = transform.Find("SGIFT").position; //nice lazy reference :)
    }

    private void ListenForEnable() {
        if (objectLayer == null || Time.timeScale == 0f)
            return;
        float height = mainCamera.orthographicSize;
        float width = height * mainCamera.aspect;
        // Overlap test on half extents: camera half size plus 20 wide or 10 high. With
        // orthographic size 5 and aspect 16:9, width is about 8.9, so the room counts as visible
        // within 28.9 on x and 15 on y.
        bool camIsOnRoom = (Mathf.Abs(camTransform.localPosition.x - pos.x) < (width + roomWidth) && Mathf.Abs(camTransform.localPosition.y - pos.y) < (height + roomHeight));
        
        // Handled first so that an expired countdown returns before the re-arm block below can
        // reset it.
        if (listeningForDisable && objectLayer.gameObject.activeInHierarchy && !camIsOnRoom) {
            countdown -= listenFreq;
            if (countdown <= 0) {
                listeningForDisable = false;
                if (type == RoomSpawner.RoomType.FINISH) {
                    objectLayer.gameObject.SetActive(false); 
                    // The finish room hides itself and the party room at once, with no batching,
                    // so both go dark in the same frame.
                    GameManager.partyRoom.DisableVisuals(); //temporary safety, also makes it more efficient this way to disable the co-routine and the party room at once.
                } else {
                    StartCoroutine(ScatteredDisable());
                }
                return;
            }
        }
        
        // 30 ticks of 1/30 second gives about one second of grace before a room disables itself.
        if (objectLayer.gameObject.activeInHierarchy && !camIsOnRoom && !listeningForDisable) {
            countdown = listenFreq * 30f;
            listeningForDisable = true; //next time when this is called, it will wait before "disabling".
        }

        // Entering again clears the pending countdown and stops a running ScatteredDisable, so it
        // can't hide the layer after it was re-enabled.
        if (!objectLayer.gameObject.activeInHierarchy && camIsOnRoom) {
            listeningForDisable = false;
            StopAllCoroutines(); //cancel disabling if we passed the room when quickly moving
            objectLayer.gameObject.SetActive(true);
            if (type == RoomSpawner.RoomType.FINISH) {
                GameManager.partyRoom.EnableRoomVisuals(); //temporary safety, also makes it more efficient this way to disable the co-routine and the party room at once.
            }
        }

    }

    /// <summary>
    /// Disables the decal areas over about SPREAD_OVER_FRAMES frames, then hides the whole layer.
    /// With 5 areas, batch is 2, so it takes 3 frames: 2, 2, 1. With no areas, the loop is skipped
    /// and the layer hides at once.
    /// </summary>
    private IEnumerator ScatteredDisable() {
          int needed = decalAreas.Length;
          int found = 0;
          // The Max keeps batch at least 1, so the loop still advances when there are fewer areas
          // than frames.
          int batch = Mathf.Max(1, Mathf.FloorToInt(needed / (float)SPREAD_OVER_FRAMES));
  
          while(found < needed) {
             for (int i = found; i < Mathf.Min(found + batch, needed); i++) {
                decalAreas[i].DisableSelf();
             }
             found += batch;
             yield return null;
          }
  
          objectLayer.gameObject.SetActive(false);
  }

    /// <summary>
    /// Must run after type is set, because both the start room setup and the end position depend on
    /// it.
    /// </summary>
    public void Initialize() {
        cam = GameManager.smoothCam;
        camTransform = cam.transform;
        mainCamera = Camera.main;
        if (type == RoomSpawner.RoomType.START)
            InitStartRoom();
        int width = roomWidth; int height = roomHeight;
        //this section is used for editing rooms without spawning them as a sequence (type is none)
        if (type == RoomSpawner.RoomType.NONE) {
            // Lets a room placed by hand take its type from its name's first word, such as "CTOP
            // (3)".
            string name = gameObject.name.Split(' ')[0]; //this room's name will be just the first word (no spaces).
            bool success = false;
            foreach (RoomSpawner.RoomType _type in Enum.GetValues(typeof(RoomSpawner.RoomType))) {
                if (_type.ToString() == name) {
                    type = _type; success = true;
                    break;
                }
            }
            if (success)
                print("Manually assigned room name: " + name);
            else
                print("Couldn't parse room name: " + name);
        }
        Vector2 endDir = Vector2.zero;
        if (type == RoomSpawner.RoomType.R || type == RoomSpawner.RoomType.CBOTTOM || type == RoomSpawner.RoomType.CONTINUEFROMUP || type == RoomSpawner.RoomType.FINISH || type == RoomSpawner.RoomType.START)
            endDir = transform.right * width;
        else if (type == RoomSpawner.RoomType.D) {
            // For D rooms the end is the midpoint of END L and END R, in the room's own space.
            endDir = (transform.Find("END L").localPosition + transform.Find("END R").localPosition) * 0.5f;
        } else if (type == RoomSpawner.RoomType.CTOP) {
            endDir = transform.up * -1 * height;
        } else if (type == RoomSpawner.RoomType.CCU) {
            endDir = transform.up * height + transform.right * width;
        } else if (type == RoomSpawner.RoomType.CCUTRANS) { 
            endDir = transform.up * height * 2;
        } else {
            print("Unknown room type in Room.cs: " + type);
        }
        // endDir is in local units. A rotated or offset room maps its end into world space here.
        endPos = transform.TransformPoint(endDir); //since the end is stored as the root is un-rotated, we have to transform the point by the initial rotation.
        if (objectLayer != null)
            ReTag(objectLayer, "Trap"); //set all children to trap to destroy the player on collision.
        if (transform.Find("GUIDE") != null)
            transform.Find("GUIDE").gameObject.SetActive(false);

        //overlay stuff

        //initalize all room extension textures here.
        RoomSpawner roomSpawner = GetComponentInParent<RoomSpawner>();
        if (roomSpawner != null) {
            if (roomSpawner.enableOverlays) {
                Dictionary<string, SVGImporter.SVGAsset> dict = roomSpawner.roomOverlays;
                // Instantiated rooms are named "Name(Clone)", so the key is the text before the
                // first '('.
                string roomKey = gameObject.name.Split('(')[0]; //for some reason room's have names like "room(clone)". need to strip it.
                if (dict.ContainsKey(roomKey)) {
                    // Sprites are only hidden when an overlay exists for the room, so a room
                    // without one keeps its original sprites.
                    DisableRenderers(transform);

                    //specify different settings and layering here
                    GameObject overlayObj = new GameObject();
                    overlayObj.name = "Overlay";
                    overlayObj.transform.parent = transform;
                    // Scale 10 by 10 matches the SVG units to the room's 20 by 10 world size,
                    // going by the room constants here.
                    overlayObj.transform.localScale = new Vector3(10, 10, 1);
                    overlayObj.transform.localPosition = Vector3.zero;
                    overlayObj.isStatic = true;
                    roomSpawner.overlaysList.Add(overlayObj);

                    SVGImporter.SVGRenderer renderer = overlayObj.gameObject.AddComponent<SVGImporter.SVGRenderer>();
                    renderer.transparentMaterial = ColorManager.levelMaterial;
                    renderer.vectorGraphics = dict[roomKey];
                }

                //specifically editing side wall layer for CTOP rooms
                if (type == RoomSpawner.RoomType.CTOP) {
                    string sideRoomKey = roomKey + " WALL";
                    if (dict.ContainsKey(sideRoomKey)) {
                        Transform sidewallObj = transform.Find("SIDEWALL");

                        //specify different settings and layering here
                        GameObject sideOverlayObj = new GameObject();
                        sideOverlayObj.name = "Sidewall Overlay";
                        sideOverlayObj.transform.parent = transform;
                        sideOverlayObj.transform.localScale = new Vector3(10, 10, 1);
                        sideOverlayObj.transform.position = sidewallObj.position;
                        sideOverlayObj.isStatic = true;
                        roomSpawner.overlaysList.Add(sideOverlayObj);

                        SVGImporter.SVGRenderer renderer = sideOverlayObj.gameObject.AddComponent<SVGImporter.SVGRenderer>();
                        // Sorting order 1 draws the sidewall above the main overlay, which keeps
                        // the default order.
                        renderer.sortingOrder = 1;
                        renderer.transparentMaterial = ColorManager.levelMaterial;
                        renderer.vectorGraphics = dict[sideRoomKey];
                    }
                } else if (type == RoomSpawner.RoomType.CBOTTOM) {
                    string sideRoomKey = roomKey + " WALL";
                    if (dict.ContainsKey(sideRoomKey)) {
                        // In CBOTTOM rooms the sidewall sits under Collision, not directly under
                        // the room as it does in CTOP.
                        Transform sidewallObj = transform.Find("Collision").Find("SIDEWALL");

                        //specify different settings and layering here
                        GameObject sideOverlayObj = new GameObject();
                        sideOverlayObj.name = "Sidewall Overlay";
                        sideOverlayObj.transform.parent = transform;
                        sideOverlayObj.transform.localScale = new Vector3(10, 10, 1);
                        Vector3 pos = sidewallObj.transform.position;
                        sideOverlayObj.transform.position = pos;
                        sideOverlayObj.isStatic = true;
                        roomSpawner.overlaysList.Add(sideOverlayObj);

                        SVGImporter.SVGRenderer renderer = sideOverlayObj.gameObject.AddComponent<SVGImporter.SVGRenderer>();
                        renderer.transparentMaterial = ColorManager.sidewallMaterial;
                        renderer.vectorGraphics = dict[sideRoomKey];
                    }
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other) {//call player's index set function, update camera extremities list
        if (!other.CompareTag("SquishHitbox") || !other.isTrigger) {
            return; //it's something we don't need to care about - don't raycast or find.
        }

        Player p = other.GetComponentInParent<Player>();
        if (p == null)
            return;
        
        if (!GameManager.roomList.Contains(this)) {
            // The index is the order in which players first reach rooms, not the order of
            // generation.
            roomIndex = GameManager.roomList.Count;
            GameManager.roomList.Add(this);
        }
        p.currentRoomIndex = roomIndex;
        if (type == RoomSpawner.RoomType.D || type == RoomSpawner.RoomType.CTOP) {
               cam.vertRoomsOccupied.Add(this);
        }
    }

    private void OnTriggerStay2D(Collider2D other) {
        if (!other.isTrigger || !other.isActiveAndEnabled || !other.CompareTag("SquishHitbox")) {
            return; //we don't care about this either
        }

        Player p = other.GetComponentInParent<Player>();
        if (p == null)
            return;

        p.currentRoomIndex = roomIndex;
    }

    private void OnTriggerExit2D(Collider2D other) {
        if (!other.isTrigger || !other.isActiveAndEnabled || !other.CompareTag("SquishHitbox")) {
            return;
        }
        
        if (type == RoomSpawner.RoomType.D || type == RoomSpawner.RoomType.CTOP) {
           cam.vertRoomsOccupied.Remove(this);
        }
    }

    private void ReTag(Transform _transform, string tag) {
        foreach (Transform child in _transform) {
            // Skips a Slippy child and all its descendants, so they keep their own tags.
            if (_transform.CompareTag("Slippy") || child.gameObject.CompareTag("Slippy")) { //don't set slippy children and its children to trap tag! bad.
                continue;
            }
            child.gameObject.tag = tag;
            ReTag(child,tag);
        }
    }

    private void DisableRenderers(Transform _transform) //prepare for overlay rendering
    {
      foreach (Transform child in _transform) {
           SpriteRenderer spriteRenderer = child.GetComponent<SpriteRenderer>();
           // Trap and KeepSpriteRenderer children stay visible under the overlay, and their
           // descendants are still searched.
           if (spriteRenderer != null && !child.CompareTag("Trap") && !child.CompareTag("KeepSpriteRenderer")) { //turn off child renderers, except trap ones and those marked to keep their sprite renderer
               spriteRenderer.enabled = false;
           }
           DisableRenderers(child);
        }
   }
}
