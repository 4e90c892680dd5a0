// The FINISH room template: the party room with its podium, results, groovers and bunting, the
// bouncer at its door, the secret button and the secret friend.
using UnityEngine;
using static Host.GameKit;

namespace Host {
	static partial class GameRooms {
		static GameObject FinishRoom () {
			GameObject r = Room("FINISH1", out Transform col, out Transform objs);
			Floor(col);
			Ceiling(col);
			Solid(col, "End wall", 19.5f, 0, 1, 20);
			Plants(objs, -14);

			// The party zone is centred at x 10 and 19 wide, so it covers 0.5 to 19.5: the right
			// half of the 40-unit cell, up to the end wall's centre line.
			GameObject party = Zone(r.transform, "PARTY", 10, 0, 19, 18, "PartyRoom", "Level");
			PartyRoom pr = party.AddComponent<PartyRoom>();
			pr.visuals = Obj("VISUALS", party.transform);
			Groover(pr.visuals.transform, -4, 6);
			Groover(pr.visuals.transform, 4, 8);
			for (int i = 0; i < 3; i++) {
				// Bunting pieces land at x -6, 0 and 6, all at y 8 in the visuals.
				SvgChild(pr.visuals.transform, "BUNTING " + i, -6 + 6 * i, 8).AddComponent<BuntingPiece>();
			}
			// The podium sits 8 below the party zone's centre, and its TOP marker sits 2 above the
			// podium.
			pr.podium = Obj("PODIUM", party.transform, 0, -8).transform;
			SvgChild(pr.podium, "PODIUM ART");
			pr.podiumTop = Obj("TOP", pr.podium, 0, 2).transform;
			pr.resultsText = Obj("RESULTS", party.transform, 0, 4).AddComponent<TMPro.TextMeshPro>();

			// BouncerNope finds the party room through its grandparent, the room.
			GameObject bouncer = SvgChild(r.transform, "BOUNCER", -2, -7);
			bouncer.AddComponent<BouncerPode>();
			GameObject nope = Zone(bouncer.transform, "NOPE", 0, 1, 2, 6);
			BouncerNope bn = nope.AddComponent<BouncerNope>();
			Set(bn, "ANIM_Main", Anim<SVGAnimationController>(Obj("NOPE", nope.transform), 6));
			Set(bn, "ANIM_Glasses", Anim<SVGAnimationController>(Obj("GLASSES", nope.transform), 6));

			// Kept outside Objects, whose children all become traps.
			GameObject secret = Obj("SECRET", r.transform, -16, 6);
			secret.tag = "SECRET";
			B.Audio(secret, "button_kick");
			Set(secret.AddComponent<KickButton>(), "graphic", SvgChild(secret.transform, "GRAPHIC").transform);
			Solid(secret.transform, "BUTTON", 0, 0, 1, 1).AddComponent<KickButtonCollider>();
			// The friend's zone is centred two units above the secret button at (-16, 6).
			GameObject friend = Zone(r.transform, "FRIEND", -16, 8, 2, 2);
			SecretFriend sf = friend.AddComponent<SecretFriend>();
			sf.amanam0 = Anim<SVGAnimationController>(Obj("AMANAM", friend.transform), 6);
			// inner is the AMANAM object itself, the one that carries the animation controller.
			sf.inner = sf.amanam0.gameObject;
			return r;
		}

		/// <summary>
		/// Each groover stands 7 below the visuals' origin, with its body one unit up and three
		/// legs at x -0.6, 0 and 0.6, 1.5 below. The two groovers differ in x (-4, 4) and sorting
		/// order (6, 8).
		/// </summary>
		static void Groover (Transform parent, float x, int order) {
			GameObject g = Obj("GROOVER", parent, x, -7);
			PartyGroover pg = g.AddComponent<PartyGroover>();
			pg.sorting_order = order;
			pg.body = SvgChild(g.transform, "BODY", 0, 1).transform;
			for (int i = 0; i < 3; i++) {
				Leg(g.transform, "LEG" + (i + 1), -0.6f + 0.6f * i, -1.5f);
			}
		}
	}
}
