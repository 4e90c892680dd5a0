// Prefabs only GAME_MAIN uses: gift, dummy head, pool, decals, parallax items, current trap versions.
using System.Collections.Generic;
using UnityEngine;
using static Host.GameKit;

namespace Host {
	static class GamePrefabs {
		public static Transform Gift, DummyHead, Pool, Background, Booster, Flatgrass, SeedSwitch, SlamSwitchTarget, Block;
		public static Transform GrassA, GrassB, FlatgrassDecal, SlippyDecal;

		/// <summary>Builds them once; PlayerLoop.Reset destroys prefabs, and then they are built again.</summary>
		public static void Ensure () {
			if (Gift != null) {
				return;
			}
			Gift = Make(MakeGift);
			DummyHead = Make(MakeDummyHead);
			Pool = Make(() => {
				GameObject seed = Obj("SEED");
				seed.AddComponent<Poolable>();
				Svg(seed, "seed");
				GameObject p = Obj("POOL POPULATOR");
				Set(p.AddComponent<PoolPopulator>(), "SEED", seed.transform);
				return p;
			});
			Background = Make(() => {
				GameObject bg = Obj("BACKGROUND");
				Set(bg.AddComponent<ParallaxPopulator>(), "backgroundTypes", new Transform[] { BgItem("BG BLOB"), BgItem("BG RING") });
				return bg;
			});
			GrassA = Make(() => Decal("GRASS A", null, false, true, "chime"));
			GrassB = Make(() => Decal("GRASS B", null, true, false, null));
			FlatgrassDecal = Make(() => Decal("FLATGRASS DECAL", "Flatgrass", true, false, "flatgrass"));
			SlippyDecal = Make(() => Decal("SLIPPY DECAL", "Slippy", false, false, null));
			Booster = Make(() => {
				GameObject b = Zone(null, "Booster", 0, 0, 2, 2);
				SvgChild(b.transform, "Graphic");
				b.AddComponent<Booster>();
				return b;
			});
			Flatgrass = Make(() => {
				GameObject f = Zone(null, "Flatgrass", 0, 0, 6, 2, "Flatgrass");
				f.AddComponent<Flatgrass>();
				DecalArea(f.transform, 0, 0, 6, 2, FlatgrassDecal);
				return f;
			});
			SeedSwitch = Make(() => {
				GameObject s = Zone(null, "SeedSwitch", 0, 0, 1.5f, 1.5f);
				Svg(s, "seedswitch");
				s.AddComponent<SeedSwitch>();
				return s;
			});
			SlamSwitchTarget = Make(() => {
				GameObject s = Solid(null, "SlamSwitchTarget", 0, 0, 4, 1);
				Svg(s, "slamplatform");
				s.AddComponent<SlamSwitchTarget>();
				return s;
			});
			Block = Make(() => {
				GameObject b = Obj("Block");
				b.AddComponent<PolygonCollider2D>().points = new Vector2[] { new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, 1), new Vector2(1, -1) };
				return b;
			});
			GameRooms.Build();
		}

		static GameObject MakeGift () {
			GameObject g = Obj("GIFT");
			g.tag = "Gift";
			g.layer = Layer("Gift");
			Rigidbody2D rb = g.AddComponent<Rigidbody2D>();
			rb.gravityScale = 0;
			g.AddComponent<SpringJoint2D>().enabled = false;
			Box(g, 1.2f, 1.2f, false);
			B.Audio(g, "giftdrop", "giftget", "giftspawn");
			Gift gift = g.AddComponent<Gift>();
			Set(gift, "mainGraphic", SvgChild(g.transform, "MAIN").transform);
			Set(gift, "giftStar", SvgChild(g.transform, "STAR").transform);
			Set(gift, "overlapLayerMask", Mask("Level"));
			SvgChild(g.transform, "GLOW");
			SvgChild(g.transform, "SHADOW");
			return g;
		}

		static GameObject MakeDummyHead () {
			GameObject d = Obj("DUMMY HEAD");
			d.tag = "DummyHead";
			d.layer = Layer("Zone");
			d.AddComponent<CircleCollider2D>().isTrigger = true;
			B.Audio(d, "dummypeep", "squish");
			Transform inner = Obj("INNER", d.transform).transform;
			SvgChild(inner, "SPRITE");
			GameObject face = Obj("FACE", inner);
			face.AddComponent<CircleCollider2D>().isTrigger = true;
			SvgChild(face.transform, "FACE_DEFAULT");
			face.AddComponent<DummyFace>();
			Anim<HngahAnimation>(Obj("HNGAH", inner), 4, false, false);
			GameObject dig = Obj("DIGGER", d.transform);
			DigAnimation digger = Anim<DigAnimation>(dig, 6);
			Set(digger, "particles1", Obj("DIRT 1", dig.transform).AddComponent<ParticleSystem>());
			Set(digger, "particles2", Obj("DIRT 2", dig.transform).AddComponent<ParticleSystem>());
			DummyHead dh = d.AddComponent<DummyHead>();
			Set(dh, "spawnHitMask", Mask("Level"));
			Set(dh, "ANIM_Digger", digger);
			Set(dh, "inner", inner);
			Set(dh, "hat", SvgChild(d.transform, "HAT", 0, 0.8f).GetComponent<SVGImporter.SVGRenderer>());
			dh.head_material = Mat("dummy head");
			return d;
		}

		static Transform BgItem (string name) {
			return Make(() => {
				GameObject b = Obj(name);
				Svg(b, name);
				BackgroundItem item = b.AddComponent<BackgroundItem>();
				item.decalsPerRoom = 3;
				Set(item, "maxRotation", 90);
				Set(item, "minScale", 0.2f);
				Set(item, "maxScale", 0.4f);
				return b;
			});
		}

		static GameObject Decal (string name, string tag, bool squash, bool push, string sound) {
			GameObject d = Obj(name);
			if (tag != null) {
				d.tag = tag;
			}
			d.AddComponent<Poolable>();
			SvgChild(d.transform, "INNER");
			if (sound != null) {
				B.Audio(d, sound);
			}
			Pushable p = d.AddComponent<Pushable>();
			Set(p, "squashable", squash);
			Set(p, "pushable", push);
			return d;
		}

		/// <summary>An area whose top edge is sampled downwards for surfaces to root decals on.</summary>
		public static DecalArea DecalArea (Transform parent, float x, float y, float w, float h, params Transform[] decals) {
			GameObject a = Obj("DecalArea", parent, x, y);
			a.transform.localScale = new Vector3(w, h, 1);
			a.AddComponent<SpriteRenderer>();
			DecalArea area = a.AddComponent<DecalArea>();
			Set(area, "decals", new List<Transform>(decals));
			Set(area, "density", 0.5f);
			return area;
		}
	}
}
