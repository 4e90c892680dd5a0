// The START room template: spawn points SP1 to SP4, the gift's spot SGIFT, the start door and arrow.
using UnityEngine;
using static Host.GameKit;

namespace Host {
	static partial class GameRooms {
		static GameObject StartRoom () {
			GameObject r = Room("START1", out Transform col, out Transform objs);
			Floor(col);
			Ceiling(col);
			Solid(col, "Back wall", -19.5f, 0, 1, 20);
			for (int i = 0; i < 4; i++) {
				Obj("SP" + (i + 1), r.transform, -15 + 3 * i, -7);
			}
			Obj("SGIFT", r.transform, 0, -3);
			SvgChild(r.transform, "GUIDE", -8, 2);
			// The door swings by its grandparent's mirroring, so it sits under Collision.
			GameObject door = Solid(col, "DOOR", 8, -5, 1, 8);
			B.Audio(door, "door");
			StartDoor sd = door.AddComponent<StartDoor>();
			Set(sd, "finalRotation", 90);
			Set(sd, "easeType", GoEaseType.ElasticOut);
			GameObject arrow = Obj("ARROW", r.transform, 12, -3);
			Anim<SVGAnimationController>(arrow, 8);
			B.Audio(arrow, "arrow");
			arrow.AddComponent<StartArrow>();
			Plants(objs, -10);
			return r;
		}
	}
}
