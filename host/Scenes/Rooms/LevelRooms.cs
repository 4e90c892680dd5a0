// The ordinary room templates: R (two, with the traps TrapVersionControl swaps), CTOP, CCU,
// CCUTRANS, CONTINUEFROMUP, D and CBOTTOM.
using UnityEngine;
using static Host.GameKit;

namespace Host {
	static partial class GameRooms {
		static GameObject R1 () {
			GameObject r = Room("R1", out Transform col, out Transform objs);
			Floor(col);
			Ceiling(col);
			// A tile whose shape TrapVersionControl resets from the Block reference.
			Obj("Block (1)", col, -4, -8).AddComponent<PolygonCollider2D>().points = new Vector2[] { new Vector2(-1, -1), new Vector2(0, 1), new Vector2(1, -1) };
			// The chain above ends in the PolygonCollider2D, so the tile is looked up again by
			// name to set its layer. This relies on the name staying unique under Collision.
			col.Find("Block (1)").gameObject.layer = Layer("Level");
			Plants(objs, -12);
			GameObject booster = Zone(objs, "Booster", 4, -8, 2, 2);
			Booster b = booster.AddComponent<Booster>();
			// Booster strength ranges from 25 to 35, and its BOOSTER graphic child is turned 30
			// degrees.
			b.minStrength = 25;
			b.maxStrength = 35;
			Obj("BOOSTER", booster.transform).transform.localRotation = Quaternion.Euler(0, 0, 30);
			Zone(objs, "Flatgrass", 12, -8, 6, 2).AddComponent<Flatgrass>();
			GameObject platform = Solid(objs, "PLATFORM", 0, 3, 4, 1);
			Rigidbody2D rb = platform.AddComponent<Rigidbody2D>();
			// Kinematic, so neither gravity nor collisions move the platform.
			rb.isKinematic = true;
			platform.AddComponent<AudioSource>();
			Set(platform.AddComponent<RotatingPlatform>(), "degreesPerFrame", 1f);
			Obj("Origin", platform.transform, 0, -3);
			return r;
		}

		static GameObject R2 () {
			GameObject r = Room("R2", out Transform col, out Transform objs);
			Floor(col);
			Ceiling(col);
			Plants(objs, 10);
			Zone(objs, "SeedSwitch", -10, -8, 1.5f, 1.5f).AddComponent<SeedSwitch>();
			GameObject target = Solid(objs, "SlamSwitchTarget", 0, 0, 4, 1);
			SlamSwitchTarget t = target.AddComponent<SlamSwitchTarget>();
			t.easeType = GoEaseType.SineInOut;
			// The slam target's parameters give an offset of 3 units up over 0.5 seconds, with a 2
			// second switch delay.
			t.parameters = new SlamSwitchTarget.Parameters { offset = new Vector3(0, 3, 0), moveTime = 0.5f };
			t.switchDelay = 2f;
			Zone(objs, "SlamSwitch", -4, -8.5f, 2, 1).AddComponent<SlamSwitch>();
			GameObject slippy = Zone(objs, "SLIPPY", 4, -8.5f, 6, 1, "Slippy");
			slippy.AddComponent<Slippy>();
			// The decal area under SLIPPY gets the same Slippy tag as its parent.
			GamePrefabs.DecalArea(slippy.transform, 0, 0.5f, 6, 2, GamePrefabs.SlippyDecal).gameObject.tag = "Slippy";
			return r;
		}

		static GameObject Ctop () {
			GameObject r = Room("CTOP1", out Transform col, out Transform objs);
			// Floor(col, -20, -6) centres a floor at x -13, 14 wide, leaving x -6 to 20 open
			// underneath. The side wall at x 7 spans 6 to 8 over the full height.
			Floor(col, -20, -6);
			Ceiling(col);
			SideWall(r.transform, 7);
			Plants(objs, -14);
			return r;
		}

		static GameObject Down () {
			GameObject r = Room("D1", out Transform col, out Transform objs);
			// D has no floor or ceiling. The walls at x ±7 (inner faces at ±6) form a shaft, and
			// END L and END R mark its lower edge at y -10.
			Solid(col, "Wall L", -7, 0, 2, 20);
			Solid(col, "Wall R", 7, 0, 2, 20);
			Obj("END L", r.transform, -6, -10);
			Obj("END R", r.transform, 6, -10);
			return r;
		}

		static GameObject CBottom () {
			GameObject r = Room("CBOTTOM1", out Transform col, out Transform objs);
			Floor(col);
			// The ceiling runs from 6 to 20 (centre 13, width 14), leaving -20 to 6 open above.
			// The side wall is centred on the cell's left edge at x -20.
			Ceiling(col, 6, 20);
			SideWall(r.transform, -20);
			SvgChild(r.transform, "OCCLUDER", -13, 0);
			Plants(objs, 8);
			return r;
		}

		static GameObject Ccu () {
			GameObject r = Room("CCU1", out Transform col, out Transform objs);
			Floor(col);
			// The ceiling covers -20 to 6, so the opening above is 6 to 20.
			Ceiling(col, -20, 6);
			Solid(col, "Wall", 19.5f, 0, 1, 20);
			Plants(objs, -10);
			return r;
		}

		static GameObject CcuTrans () {
			GameObject r = Room("CCUTRANS1", out Transform col, out Transform objs);
			Floor(col);
			// The wall is 40 tall and centred at y 10, so it spans -10 to 30 and reaches through
			// the cell above. The ledge covers x -20 to 0 at y 10, this cell's top edge.
			Solid(col, "Wall", 19.5f, 10, 1, 40);
			Solid(col, "Ledge", -10, 10, 20, 1);
			Plants(objs, -10);
			return r;
		}

		static GameObject ContinueFromUp () {
			GameObject r = Room("CONTINUEFROMUP1", out Transform col, out Transform objs);
			// The floor covers x -4 to 20 (centre 8, width 24), leaving -20 to -4 open.
			Floor(col, -4, 20);
			Ceiling(col);
			Plants(objs, 8);
			return r;
		}
	}
}
