// The GAME_MAIN scene: camera with its edge zones, game manager, palette, decals, level spawner and UI.
using Smaa;
using UnityEngine;
using static Host.GameKit;

namespace Host {
	/// <summary>
	/// IdleTimeout is the only state kept here. Program sets it from --idle-timeout before
	/// Boot.Init runs.
	/// </summary>
	public static class GameMain {
		/// <summary>Turns the idle timeout (FestivalTimeOutManager) on for the next GAME_MAIN loads; it is off, as at home.</summary>
		public static bool IdleTimeout;

		/// <summary>With a seed, the scene's GameManager fixes the level seed (its spawnFromSetSeed and levelSeed).</summary>
		public static void Build (int? seed = null) {
			// GamePrefabs.Ensure comes first because the GameManager, DecalManager and
			// TrapVersionControl set up below read its prefabs.
			GamePrefabs.Ensure();
			BuildCamera();

			// First, so the level seed is set before anything else draws from Random.
			GameObject gm = Obj("GameManager");
			GameManager m = gm.AddComponent<GameManager>();
			// Without a seed neither field is touched, so the GameManager keeps its own values for
			// them.
			if (seed.HasValue) {
				Set(m, "spawnFromSetSeed", true);
				Set(m, "levelSeed", seed.Value);
			}
			// These reference the prefabs from Prefabs.Build, not objects placed in this scene.
			// The static fields stay null until Prefabs.Build has run.
			Set(m, "transitionManagerTransform", Prefabs.TransitionManager.transform);
			Set(m, "poolPopulatorTransform", GamePrefabs.Pool);
			Set(m, "playerPrefab", Prefabs.Player.transform);
			Set(m, "giftPrefab", GamePrefabs.Gift);
			Set(m, "dummyHeadObj", GamePrefabs.DummyHead);
			Set(m, "unspawnedPlayerObj", Prefabs.UnspawnedPlayer.transform);
			Set(m, "background", GamePrefabs.Background);
			Set(m, "playerColors", Prefabs.PlayerColors);
			Set(m, "playerNames", Prefabs.PlayerNames);
			gm.AddComponent<PlayerAssigner>();
			// The component is added either way; only its enabled flag follows IdleTimeout.
			gm.AddComponent<FestivalTimeOutManager>().enabled = IdleTimeout;

			ColorManager cm = Obj("ColorManager").AddComponent<ColorManager>();
			cm.level_Material = Mat("level");
			cm.sidewall_Material = Mat("sidewall");
			cm.slipperyMaterial = Mat("slippery");
			cm.boosterMaterial = Mat("booster");
			cm.seedParticleMaterial = Mat("seed particle");
			cm.inkBubbleMaterial = Mat("ink bubble");
			cm.slamPlatformMaterial = Mat("slam platform");
			cm.giftMat = Mat("gift");
			Set(cm, "bigPlantsMaterial", Mat("big plants"));
			Set(cm, "boosterParticleMaterial", Mat("booster particle"));

			DecalManager dm = Obj("DecalManager").AddComponent<DecalManager>();
			Set(dm, "small", B.Frames("plant_s", 2));
			Set(dm, "medium", B.Frames("plant_m", 2));
			Set(dm, "large", B.Frames("plant_l", 2));
			Set(dm, "extraLarge", B.Frames("plant_xl", 2));
			Set(dm, "bigPlantMaterial", Mat("big plant"));
			Set(dm, "canSpawnOn", Mask("Level"));
			Set(dm, "decals", new Transform[] { GamePrefabs.GrassA, GamePrefabs.GrassB, GamePrefabs.FlatgrassDecal, GamePrefabs.SlippyDecal });

			GameObject level = Obj("LEVEL");
			level.AddComponent<RoomSequenceGenerator>();
			TrapVersionControl tvc = level.AddComponent<TrapVersionControl>();
			Set(tvc, "booster", GamePrefabs.Booster);
			Set(tvc, "flatgrass", GamePrefabs.Flatgrass);
			Set(tvc, "seedSwitch", GamePrefabs.SeedSwitch);
			Set(tvc, "slamSwitchTarget", GamePrefabs.SlamSwitchTarget);
			// simpleTiles holds only the Block prefab, the reference from which R1's "Block (1)"
			// tile has its shape reset.
			Set(tvc, "simpleTiles", new Transform[] { GamePrefabs.Block });
			RoomSpawner rs = level.AddComponent<RoomSpawner>();
			rs.enableOverlays = true;
			Set(rs, "OVERLAYS", new SVGImporter.SVGAsset[] { B.Svg("R1"), B.Svg("CTOP1 WALL") });
			Set(rs, "levelLayer", Mask("Level"));
			Set(rs, "levelPhysicsMaterial", new PhysicsMaterial2D());
			// These are the lists GameRooms.Build fills; the static fields stay null until it has
			// run.
			Set(rs, "R_R", GameRooms.R);
			Set(rs, "R_CTOP", GameRooms.CTOP);
			Set(rs, "R_CCU", GameRooms.CCU);
			Set(rs, "R_CCUTRANS", GameRooms.CCUTRANS);
			Set(rs, "R_CONTINUEFROMUP", GameRooms.CONTINUEFROMUP);
			Set(rs, "R_D", GameRooms.D);
			Set(rs, "R_CBOTTOM", GameRooms.CBOTTOM);
			Set(rs, "R_START", GameRooms.START);
			Set(rs, "R_FINISH", GameRooms.FINISH);
			// The three override lists are given no rooms.
			Set(rs, "R_OVERRIDE", List());
			Set(rs, "CCU_OVERRIDE", List());
			Set(rs, "START_OVERRIDE", List());

			UIManager ui = Prefabs.UI();
			Set(ui, "newLevelInstructions", SvgChild(ui.transform, "NEW LEVEL INSTRUCTIONS").transform);
		}

		/// <summary>The following camera, the gradient backdrop, and the edge zones it carries (CameraEdge.Behaviour: In, Out, Death, Reset, GiftDeath).</summary>
		static void BuildCamera () {
			GameObject c = Obj("Main Camera");
			c.tag = "MainCamera";
			c.transform.localPosition = new Vector3(0, 0, -10);
			Camera cam = c.AddComponent<Camera>();
			cam.orthographic = true;
			// An orthographic size of 10 is half the view height, so the camera shows 20 units
			// vertically, exactly one room cell's height.
			cam.orthographicSize = 10;
			c.AddComponent<SmoothCamera>();
			c.AddComponent<SMAA>();
			Set(c.AddComponent<GradientBackground>(), "mat", Mat("gradient"));
			// Behaviour numbers follow CameraEdge.Behaviour's order: 0 In, 1 Out, 2 Death, 4
			// GiftDeath. Zones sit relative to the camera. The bottom death zone spans y -14 to
			// -11, one unit below the view's lower edge at -10, and the gift death zone sits half
			// a unit lower, at -14.5 to -11.5.
			Edge(c, "ZOOM IN", 0, 0, 0, 24, 12);
			// The zoom-out strips are 3 wide around x ±16 (14.5 to 17.5), inside the side death
			// zones, which span 19 to 23.
			Edge(c, "ZOOM OUT L", 1, -16, 0, 3, 20);
			Edge(c, "ZOOM OUT R", 1, 16, 0, 3, 20);
			Edge(c, "DEATH L", 2, -21, 0, 4, 30);
			Edge(c, "DEATH R", 2, 21, 0, 4, 30);
			Edge(c, "DEATH B", 2, 0, -12.5f, 46, 3);
			Edge(c, "GIFT DEATH", 4, 0, -13, 46, 3);
		}

		static void Edge (GameObject cam, string name, int behaviour, float x, float y, float w, float h) {
			GameObject e = Zone(cam.transform, name, x, y, w, h, null, "CameraEdge");
			// Unity reports 2D trigger contacts only when a Rigidbody2D is involved. Making it
			// kinematic keeps gravity and forces from moving the zone away from the camera it is
			// parented to.
			e.AddComponent<Rigidbody2D>().isKinematic = true;
			Set(e.AddComponent<CameraEdge>(), "behaviour", behaviour);
		}
	}
}
