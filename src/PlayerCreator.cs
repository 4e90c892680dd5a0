/*
 * Sets up the select screen. Start resets the static player lists and makes sure a
 * TransitionManager and a PersistentPlayerInfo exist. PlacePlayers then pre-builds four inactive
 * players, each with an UnspawnedPlayer placeholder and a status SpawnPoint. When a controller
 * joins, the static InitNewPlayer activates the matching pre-built player at its spawn point and
 * adds it to joinedPlayers. ReadyUpGame copies the chosen players' colours, controller ids and hat
 * indices into PersistentPlayerInfo and stops further joins. The static methods work through
 * instance, so Start must run before them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerCreator : MonoBehaviour {

	public static PlayerCreator instance;

	/// <summary>
	/// Players in join order; the pods and kick buttons read it to find colours that other players
	/// hold.
	/// </summary>
	public static List<Player> joinedPlayers = new List<Player>();
	public static List<UnspawnedPlayer> unspawnedPlayers = new List<UnspawnedPlayer>();


	[Header("Prefabs")]
		[SerializeField] Transform playerPrefab;
		[SerializeField] Transform unspawnedPlayerObj;
		[SerializeField] Transform background;

	[Header("Persistent Prefabs")]
		[SerializeField] Transform playerPersistence;
		[SerializeField] Transform decalManagerTransform;
		[SerializeField] Transform audioManagerTransform;
		[SerializeField] Transform transitionManagerTransform;

		public static TransitionManager transitionManager;

	[Header("Player options")]
		const int HARDWIRED_MAX_PLAYERS = 4;
		[SerializeField] Color[] playerColors;
		string[] playerNames;
		[SerializeField] public List<Color> playerColours;

		/// <summary>
		/// Indexed by slot, which equals the player's rewiredPlayerID set in PlacePlayers.
		/// </summary>
		public static List<Player> unInitedPlayers;

	[Header("Spawn points")]
		[SerializeField] Transform SP1;
		[SerializeField] Transform SP2;
		[SerializeField] Transform SP3;
		[SerializeField] Transform SP4;

		Transform[] spawnPoints;

	[Header("Statuses")]
		[SerializeField] SpawnPoint[] statusTransforms;
		public static Dictionary<Player, SpawnPoint> Statuses = new Dictionary<Player, SpawnPoint>();

	Coroutine readyUpDelay;
	public static List<Player> readyPodes = new List<Player>();
	bool playersCanSpawn = true;

	public int spawned;

	public SVGAnimationController amanam0;
	public SVGAnimationController amanam1;
	public SVGAnimationController amanam2;
	public SVGAnimationController amanam3;

	/// <summary>
	/// Static fields keep their values across scene loads, so the lists and dictionary are replaced
	/// here before PlacePlayers adds to them.
	/// </summary>
	void Start () {
		instance = this;

		joinedPlayers = new List<Player>();
		unspawnedPlayers = new List<UnspawnedPlayer>();
		Statuses = new Dictionary<Player, SpawnPoint>();

		transitionManager = FindObjectOfType<TransitionManager>();
		if ( transitionManager == null ) {
			transitionManager = Instantiate( transitionManagerTransform ).GetComponent<TransitionManager>();
		}

		// SPAWN PERSISTENCE: check if any exist
		if ( FindObjectsOfType<PersistentPlayerInfo>().Length == 0 ) {
			Instantiate( playerPersistence );
		}

		readyPodes.Clear();
		readyUpDelay = null;

		playersCanSpawn = true;

		PlacePlayers();
	}

	IEnumerator PlayButtons () {
		yield return new WaitForSeconds( 0.4f );
		amanam2.BeginAnimation();
		amanam3.BeginAnimation();
		yield return new WaitForSeconds( 0.25f );
		amanam0.BeginAnimation();
		amanam1.BeginAnimation();
	}

	/// <summary>
	/// A null argument means all joined players. The three lists are filled in parallel, so index i
	/// in each belongs to the same player, and numPlayers replaces the four set by PlacePlayers.
	/// </summary>
	public static void ReadyUpGame ( List<Player> playersIn ) {
		if ( playersIn == null ) playersIn = joinedPlayers;
		instance.playersCanSpawn = false;

		// populate persistences
		PersistentPlayerInfo.colors.Clear();
		PersistentPlayerInfo.controllers.Clear();
		PersistentPlayerInfo.hatIndices.Clear();
		for ( int i = 0; i < playersIn.Count; i++ ) {
			PersistentPlayerInfo.colors.Add( playersIn[i].headColor );
			PersistentPlayerInfo.controllers.Add( playersIn[i].rewiredPlayerID );
			PersistentPlayerInfo.hatIndices.Add( playersIn[i].hat.GetHatIndex() );
		}

		PersistentPlayerInfo.numPlayers = playersIn.Count;
	}

	void PlacePlayers () {
		spawnPoints = new Transform[] { SP1, SP2, SP3, SP4 };

		GameObject playerParent = new GameObject();
		playerParent.name = "Players";
		playerParent.transform.parent = transform.parent;

		unspawnedPlayers = new List<UnspawnedPlayer>();
		unInitedPlayers = new List<Player>();

		// Always four players, whatever is connected, so playerColors and statusTransforms need at
		// least four entries.
		int n = HARDWIRED_MAX_PLAYERS;

		List<int> hatIndices = new List<int>() { 0, 0, 0, 0 };

		PersistentPlayerInfo.numPlayers = n;
		PersistentPlayerInfo.colors = playerColors.ToList();
		PersistentPlayerInfo.hatIndices = hatIndices;

			for ( int i = 0; i < n; i++ ) {
				Player p = Instantiate( playerPrefab, playerParent.transform ).GetComponent<Player>();
				p.headColor = PersistentPlayerInfo.colors[i];
				p.PlayerName = "pip " + (i + 1);
				p.rewiredPlayerID = i;
				p.inGame = true;
				p.hat.SetHat( hatIndices[i] );
				p.gameObject.SetActive( false );
				unInitedPlayers.Add( p );

				UnspawnedPlayer uSP = Instantiate( unspawnedPlayerObj, playerParent.transform ).GetComponent<UnspawnedPlayer>();
				uSP.transform.position = spawnPoints[i].position - Vector3.forward * 10f;
				unspawnedPlayers.Add( uSP );

				uSP.Init( p );

				// Dictionary.Add throws on a key already present; Start supplies a fresh
				// dictionary, so each new player is added once.
				Statuses.Add( p, statusTransforms[i] );
				statusTransforms[i].player = p;
			}
	}

	// function to instatiate new player
	public static void InitNewPlayer ( int id ) {
		if ( !instance.playersCanSpawn ) return;

		// The first join starts the button animations and the timeout manager.
		if ( joinedPlayers.Count == 0 ) {
			instance.StartCoroutine( instance.PlayButtons() );
			FestivalTimeOutManager.Init( transitionManager );
		}

		Vector3 pos = instance.spawnPoints[ id ].transform.position;
		Player p = unInitedPlayers[ id ];
		p.transform.position = pos;
		p.gameObject.SetActive( true );

		p.GetComponent<Rigidbody2D>().velocity = Vector2.up * 15;
		p.EnableCollidersSlow();

		joinedPlayers.Add( p );
		Statuses[p].Enable();

		// cancel the readying up
		if ( instance.readyUpDelay != null ) {
			instance.StopCoroutine( instance.readyUpDelay );
			instance.readyUpDelay = null;
		}

		unspawnedPlayers[id].gameObject.SetActive( false );
		instance.spawned++;
	}
}
