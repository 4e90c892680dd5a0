// Room templates for RoomSpawner: one grid cell is 40 by 20 units, centred on the room's origin.
using System.Collections.Generic;
using UnityEngine;
using static Host.GameKit;

namespace Host {
	static partial class GameRooms {
		public static List<Transform> R, CTOP, CCU, CCUTRANS, CONTINUEFROMUP, D, CBOTTOM, START, FINISH;

		public static void Build () {
			START = List(Make(StartRoom));
			FINISH = List(Make(FinishRoom));
			R = List(Make(R1), Make(R2));
			CTOP = List(Make(Ctop));
			CCU = List(Make(Ccu));
			CCUTRANS = List(Make(CcuTrans));
			CONTINUEFROMUP = List(Make(ContinueFromUp));
			D = List(Make(Down));
			CBOTTOM = List(Make(CBottom));
		}

		/// <summary>The room root: Room, its trigger (players entering set their room index), Collision and Objects.</summary>
		static GameObject Room (string name, out Transform col, out Transform objs) {
			GameObject r = Obj(name);
			r.layer = Layer("Room");
			Box(r, 40, 20, true);
			r.AddComponent<Room>();
			col = Obj("Collision", r.transform).transform;
			objs = Obj("Objects", r.transform).transform;
			return r;
		}

		static void Floor (Transform col, float from = -20, float to = 20) {
			Solid(col, "Floor", (from + to) / 2, -9.5f, to - from, 1);
		}

		static void Ceiling (Transform col, float from = -20, float to = 20) {
			Solid(col, "Ceiling", (from + to) / 2, 9.5f, to - from, 1);
		}

		/// <summary>A full-height wall named SIDEWALL with END L and END R at its bottom corners.</summary>
		static Transform SideWall (Transform parent, float x) {
			GameObject w = Solid(parent, "SIDEWALL", x, 0, 2, 20);
			Obj("END L", w.transform, -1, -10);
			Obj("END R", w.transform, 1, -10);
			return w.transform;
		}

		/// <summary>Plants rooted on the floor: a decal area and a big plant.</summary>
		static void Plants (Transform objs, float x) {
			GamePrefabs.DecalArea(objs, x, -8, 8, 2);
			GameObject plant = Obj("BigPlant", objs, x + 5, -7);
			plant.AddComponent<SpriteRenderer>();
			SvgChild(plant.transform, "PLANT");
			plant.AddComponent<BigPlant>();
		}
	}
}
