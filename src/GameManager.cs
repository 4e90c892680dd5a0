/*
 * Coordinates a level through static state that other scripts read. Awake creates the persistent
 * managers, resets flags, creates the gift, players and dummy head, and seeds Random. Players
 * start inactive next to UnspawnedPlayer placeholders and join through InitNewPlayer; the gift
 * spawns once all of them are in. After the countdown, StartGame ranks players every 0.1 s. Dead
 * players move to deadPlayers, and the dummy head cycles through them with nextDummyPlayerIndex
 * until SpawnPlayer revives one. Finishes are recorded by PlayerReachedParty and passed to the
 * party room.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public static SmoothCamera smoothCam;
    public static Camera mainCamera;

    [SerializeField] private bool enableScreenshotTaking;
    /// <summary>
    /// Reads through the static instance, so it is valid only after Awake has run.
    /// </summary>
    public static bool EnableScreenshotTaking => instance.enableScreenshotTaking;
        
    [Header("Debug options")]
    [SerializeField] private bool enableUI = true;
    
    public float CountdownTime = 3f;
    private bool was_from_debug;

    [Header("Persistent Prefabs")]
    [SerializeField] private Transform REWIRED_Prefab;
    [SerializeField]private Transform transitionManagerTransform;
    [SerializeField]private Transform decalManagerTransform;
    [SerializeField]
    private Transform audioManagerTransform;
    [SerializeField] private Transform poolPopulatorTransform;
    
    [Header("Prefabs")]
    [SerializeField] private Transform playerPrefab;
    [SerializeField] private Transform giftPrefab;
    [SerializeField] private Transform dummyHeadObj;
    [SerializeField] private Transform unspawnedPlayerObj;
    [SerializeField] private Transform background;

    public static TransitionManager transitionManager;

    [Header("Player options")] 
    private const int HARDWIRED_MAX_PLAYERS = 4;
    [SerializeField] private Color[] playerColors;
    [SerializeField] private string[] playerNames;

    public static Gift gift;

    [SerializeField] private bool spawnFromSetSeed;
    [SerializeField] private int levelSeed;

    public static int NumPlayersTotal;
    public static int NumPlayersActive => activePlayers.Count;
    private static List<Player> activePlayers = new List<Player>();
    public static List<Player> ActivePlayers => activePlayers;

    public static List<Player> deadPlayers;

    public static DummyHead dummyHead;
    /// <summary>
    /// Index into deadPlayers of the player the dummy head will show and revive. Every method that
    /// moves it wraps it back to 0 when it passes the end.
    /// </summary>
    static int nextDummyPlayerIndex = 0;

    public static List<UnspawnedPlayer> unspawnedPlayers;
    public static List<Player> unInitedPlayers;

    public static List<Room> roomList;

    private static int totalRooms;
    public static int TotalRooms => totalRooms;
    
    public static Player leader;
    public static float latestRoomDirection;

    private static List<Player> finishedPlayers;
    public static int NumFinishedPlayers => finishedPlayers.Count;
    public static bool canNewLevel = false;
    public static bool canConclude = true;
    public static PartyRoom partyRoom;
    
    public static StartDoor startDoor;
    GoTweenConfig startDoorConfig = new GoTweenConfig()
        .setEaseType(GoEaseType.ElasticOut)
        .scale(new Vector3(-1f, 1f, 1f));

    public static StartArrow startArrow;

    private static float respawnBlowback = 15f;
    public static bool won = false;
    public static bool gameStarted = false;

    public int spawned;
    private void Awake(){
        // Static fields survive scene loads, so the flags and lists below are set again on each
        // Awake.
        instance = this;
        UIManager._enabled = enableUI;
        
        transitionManager = FindObjectOfType<TransitionManager>();
        if(transitionManager == null){
            transitionManager = Instantiate(transitionManagerTransform).GetComponent<TransitionManager>();
        }
        if (FindObjectOfType<PoolPopulator>() == null)
            Instantiate(poolPopulatorTransform);

        foreach (var p in ReInput.players.Players)
            p.isPlaying = false;

        gameStarted = false;
        canNewLevel = false;
        canConclude = true;
        won = false;
        FOUND_SECRET = false;

        mainCamera = Camera.main;
        smoothCam = mainCamera.GetComponent<SmoothCamera>();
        smoothCam.EqualPlayerPriority = true;
        Instantiate(background, base.transform.parent);
        
        if (giftPrefab != null)
        {
            var theGift = Instantiate(giftPrefab, Vector3.zero, Quaternion.identity, transform);
            gift = theGift.GetComponent<Gift>();
        }

        // Fills unspawnedPlayers and unInitedPlayers in step. The active, dead and finished lists
        // are only replaced with empty ones afterwards.
        PlacePlayers();
        activePlayers = new List<Player>();
        deadPlayers = new List<Player>();
        finishedPlayers = new List<Player>();

        RoomSpawner roomSpawner = FindObjectOfType<RoomSpawner>();
        totalRooms = roomSpawner.TotalRooms;

        var t_dh = Instantiate(dummyHeadObj, transform);
        dummyHead = t_dh.GetComponent<DummyHead>();
        nextDummyPlayerIndex = 0;

        roomList = new List<Room>();

        if (spawnFromSetSeed)
        {
            GamePrefs.levelSeed = levelSeed;
        }
        else
        {
            // −1 means no seed has been chosen yet. A new one is drawn from 0 up to, but not
            // including, Int32.MaxValue.
            if (GamePrefs.levelSeed == -1)
            {
                GamePrefs.levelSeed = UnityEngine.Random.Range(0, Int32.MaxValue);
            }
        }

        // Every later UnityEngine.Random call in the scene follows the sequence fixed by this
        // seed, including the bouncer's knockback heights.
        UnityEngine.Random.InitState(GamePrefs.levelSeed);
    }

    private void Start()
    {
        Shader.WarmupAllShaders();
        FestivalTimeOutManager.Init(transitionManager);
    }

    private  void PlacePlayers()
    {
        unspawnedPlayers = new List<UnspawnedPlayer>();
        unInitedPlayers = new List<Player>();

        GameObject holder = new GameObject();
        holder.name = "Players";
        holder.transform.parent = transform.parent;

        int numPlayers = PersistentPlayerInfo.numPlayers;
        var colors = PersistentPlayerInfo.colors;
        var hats = PersistentPlayerInfo.hatIndices;
        // A player count of −1 means no player setup was carried over. The scene then uses two
        // players, inspector colours, hat 0 for everyone, and controllers 0 to 3 matched by index.
        was_from_debug = numPlayers == -1;
        if (was_from_debug)
        {
            GetComponent<PlayerAssigner>().enabled = true;
            numPlayers = 2;
            colors = playerColors.ToList();
            var defaultHats = new List<int>();
            defaultHats.Add(0);
            defaultHats.Add(0);
            defaultHats.Add(0);
            defaultHats.Add(0);
            hats = defaultHats;
            PersistentPlayerInfo.numPlayers = numPlayers;
            PersistentPlayerInfo.colors = playerColors.ToList();
            PersistentPlayerInfo.hatIndices = hats;
            var defaultControllers = new List<int>();
            defaultControllers.Add(0);
            defaultControllers.Add(1);
            defaultControllers.Add(2);
            defaultControllers.Add(3);
            PersistentPlayerInfo.controllers = defaultControllers;
        }

        for (int i = 0; i < numPlayers; i++)
        {
            Player playerScript =
                Instantiate(playerPrefab, holder.transform).GetComponent<Player>();

            // colors, playerNames and hats are indexed by slot, so each needs at least numPlayers
            // entries.
            playerScript.headColor = colors[i];
            playerScript.PlayerName = playerNames[i];
            if (was_from_debug){
                playerScript.rewiredPlayerID = i;
            }else{
                playerScript.rewiredPlayerID = PersistentPlayerInfo.controllers[i];
            }
            playerScript.inGame = true;
            playerScript.hat.SetHat(hats[i]);
            // Each player stays inactive until InitNewPlayer or InitPlayer turns it on. Its
            // UnspawnedPlayer placeholder holds the position where it will appear.
            playerScript.gameObject.SetActive(false);
            unInitedPlayers.Add(playerScript);


            UnspawnedPlayer uP = Instantiate(unspawnedPlayerObj, holder.transform).GetComponent<UnspawnedPlayer>();
            unspawnedPlayers.Add(uP);
            uP.Init(playerScript);
        }
    }

    public static void InitCountdown()
    {
        instance.StartCoroutine(StartCountdown());
    }

    public static IEnumerator StartCountdown()
    {
        yield return new WaitForSeconds(instance.CountdownTime);

        StartGame();
    }

    public static void StartGame()
    {
        gameStarted = true;
        NumPlayersTotal = activePlayers.Count;
        // At least one player must have joined. Until TrackPlayers first runs, the first player to
        // join is the leader.
        leader = activePlayers[0];
        if (startDoor != null){
            startDoor.Trigger();
            startArrow.Trigger();
            smoothCam.EqualPlayerPriority = false;
        }
        // TrackPlayers is called by its name as a string, so renaming that method stops the
        // ranking without a compile error.
        instance.InvokeRepeating("TrackPlayers", 0f, 0.1f);
    }

    /// <summary>
    /// Ranks players by room, furthest first (smaller totalRooms minus index), then by squared
    /// distance to that room's end. Players at exactly the same distance stay in activePlayers order.
    /// </summary>
    private void TrackPlayers(){
        if(roomList.Count == 0){
            return;
        }

        playerOrderList.Clear();

        sortedByDist.Clear();
        sortedByRoom.Clear();

        for (int i = 0; i < activePlayers.Count; i++){
            var p = activePlayers[i];

            // Each player's currentRoomIndex must be a valid index into roomList.
            Vector2 vectorToEnd = (Vector2)p.transform.position - roomList[p.currentRoomIndex].endPos;

            var sqrDist = vectorToEnd.sqrMagnitude;
            sortedByDist.Add(sqrDist, p);
        }

        for(int i = 0; i < sortedByDist.Count; i++){
            var kvp = sortedByDist.ElementAt(i);
            var p = kvp.Value;

            // Rooms further along get smaller keys. With 10 total rooms, a player in room 7 gets
            // key 3 and a player in room 5 gets key 5, so the room‑7 player is ranked first.
            var inverseIndex = totalRooms - p.currentRoomIndex;

            if(!sortedByRoom.ContainsKey(inverseIndex)){
                sortedByRoom.Add(inverseIndex, new List<Player>());
            }

            sortedByRoom[inverseIndex].Add(p);
        }
        for(int i = 0; i < sortedByRoom.Values.Count; i++){
            var roomVal = sortedByRoom.ElementAt(i).Value;
            playerOrderList.AddRange(roomVal);
        }

        leader = playerOrderList[0];
    }

    private static SortedDictionary<float, Player> sortedByDist = new SortedDictionary<float, Player>(Comparer<float>.Create((a, b) => a < b ? -1 : 1)); //equal distances never match, so both players are kept
    private static SortedDictionary<int, List<Player>> sortedByRoom = new SortedDictionary<int, List<Player>>();

    public static List<Player> playerOrderList = new List<Player>();

    public static void SpawnPlayerTrigger(RaycastHit2D ray){
        // Does nothing while the head is already showing. Otherwise it shows
        // deadPlayers[nextDummyPlayerIndex], so it expects at least one dead player.
        if(dummyHead.isEnabled){
            return;
        }

        if(nextDummyPlayerIndex > deadPlayers.Count -1){
            nextDummyPlayerIndex = 0;
        }
        
        var dude = deadPlayers[nextDummyPlayerIndex];
        dummyHead.Enable(dude, ray);
        
    }

    public static void InitPlayer(Player player, Vector3 pos){

        player.transform.position = pos;
        player.gameObject.SetActive(true);
        // Launches the player upward at 15 units per second as they appear.
        player.GetComponent<Rigidbody2D>().velocity = Vector2.up * 15f;
        player.EnableCollidersSlow();

        activePlayers.Add(player);

        // The gift spawns only once, when the number of active players reaches the persisted
        // player count.
        if(!gift.initialized){
            if(activePlayers.Count == PersistentPlayerInfo.numPlayers){
                gift.SpawnAtStart();
            }
        }

        instance.spawned++;
    }

    public static void InitNewPlayer(int id){
        // Stops when as many players have spawned as are configured.
        if(instance.spawned >= PersistentPlayerInfo.numPlayers){
            return;
        }

        Player thePlayer = null;
        Vector3 thePos = Vector3.zero;

        for(int i = 0; i < unspawnedPlayers.Count; i++){
            // The two lists were filled in step in PlacePlayers, so slot i in each refers to the
            // same player.
            if(unInitedPlayers[i].rewiredPlayerID == id){
                thePlayer = unInitedPlayers[i];
                thePos = unspawnedPlayers[i].transform.position;
                unspawnedPlayers[i].gameObject.SetActive(false);
                break;
            }
        }
        
        if(thePlayer == null){
            print("!? Couldn't match to a player with controller ID " + id);
            return;
        }

        thePlayer.transform.position = thePos;
        thePlayer.gameObject.SetActive(true);
        thePlayer.GetComponent<Rigidbody2D>().velocity = Vector2.up * 15f;
        thePlayer.EnableCollidersSlow();
        activePlayers.Add(thePlayer);

        if(!gift.initialized){
            if(activePlayers.Count == PersistentPlayerInfo.numPlayers){
                gift.SpawnAtStart();
            }
        }

        instance.spawned++;
    }

    public static void SpawnPlayer()
    {
        // Revives the player the dummy head was showing. KillPlayer only adds to the end of
        // deadPlayers, so the index still points to that player.
        Player playerScript = deadPlayers[nextDummyPlayerIndex];
        playerScript.transform.position = dummyHead.transform.position + Vector3.up * 0.1f;
        playerScript.gameObject.SetActive(true);
        // The launch follows the surface normal the head was planted on, at respawnBlowback (15).
        playerScript.rbody.velocity = dummyHead.respawnRay.normal * respawnBlowback;

        playerScript.EnableCollidersSlow();
        

        playerScript.alive = true;
        playerScript.Revive();

        deadPlayers.Remove(playerScript);
        activePlayers.Add(playerScript);

        // Removing the player can push the index past the end. With 3 dead players and index 2,
        // one revival leaves 2 players and the index wraps to 0.
        if (nextDummyPlayerIndex > deadPlayers.Count-1)
        {
            nextDummyPlayerIndex = 0;
        }
    }

    public static void DummyGotBored()
    {
        // Moves on to the next dead player. With 2 dead players and index 1, the index goes to 2,
        // which is past the end, so it wraps to 0.
        nextDummyPlayerIndex++;
        if (nextDummyPlayerIndex > deadPlayers.Count-1)
        {
            nextDummyPlayerIndex = 0;
        }
    }

    public static void KillPlayer(Player player)
    {

        // Deaths before the countdown ends are ignored.
        if (!gameStarted)
            return;

        
        if (player.hasGift)
        {
            gift.Kill();
        }
        
        player.Kill();
        player.DisableColliders();
        player.gameObject.SetActive(false);

        deadPlayers.Add(player);
        activePlayers.Remove(player);
    }

    public static void PlayerReachedParty(Player player)
    {

        if (finishedPlayers.Contains(player))
        {
            return;
        }

        // The gift carrier is put at the front of finishedPlayers and wins. Other players are
        // added in the order they arrive.
        if (player.hasGift)
        {
            finishedPlayers.Insert(0, player);
            won = true;
            partyRoom.SpawnPodium(player);
        }
        else
        {
            finishedPlayers.Add(player);
        }

        // NumPlayersActive counts players still in activePlayers, and finishing doesn't remove
        // them. With 3 active players, the first arrival gives 1 ≠ 3, so the wait starts instead.
        if(finishedPlayers.Count == NumPlayersActive)
        {
            ConcludeLevel();
        }
        else
        {
            instance.StartCoroutine(WaitForOthers());  
        }
        
    }

    public static IEnumerator WaitForOthers()
    {
        yield return new WaitForSeconds(0.35f);

        // Ends the level 0.35 s after an arrival even if some players are still out. Only players
        // who arrived within that window are in the results.
        if (canConclude){
            ConcludeLevel();
        }
    }

    private static void ConcludeLevel()
    {
        // canConclude makes sure the party room's ConcludeLevel starts only once per level. Awake
        // sets it back to true.
        if (!canConclude)
            return;
        
        canConclude = false;
        
        partyRoom.StartCoroutine(partyRoom.ConcludeLevel(finishedPlayers));
    }
    
    public static int TOTAL_ROOMS_SPAWNED = 0;
    /// <summary>
    /// Both are static and last across scene loads. Awake resets FOUND_SECRET; TOTAL_ROOMS_SPAWNED
    /// is not reset in this class.
    /// </summary>
    public static bool FOUND_SECRET = false;
}
