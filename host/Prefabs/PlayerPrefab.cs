using UnityEngine;

namespace Host {
	/// <summary>
	/// The player pode: body (tagged Player), head with its sprite, face parts and animations, hats, three legs with
	/// their knee/toe/pad markers, feet, squish hitbox, ledge sensors, shadow, stomp platform and gift anchor.
	/// </summary>
	public static class PlayerPrefab {
		public const float Radius = 0.4f;

		public static readonly string[] Hats = { "Bare", "Cap", "Crown", "Bow", "TopHat", "Antlers" };
		static readonly string[] FixedHats = { "Crown", "TopHat" };
		static readonly string[] FaceParts = { "Mouth_default", "Eyes_default", "Mouth_tired", "Eyes_tired", "Eyes_dash", "Mouth_oh" };

		public static GameObject Build () {
			int level = LayerMask.GetMask("Level"), stompLayer = LayerMask.GetMask("PlayerStomp");
			GameObject root = B.Go("Player", null, typeof(Rigidbody2D)).Tag("Player").Layer("Player");
			root.Add<CircleCollider2D>().radius = Radius;
			B.Audio(root, "footstep", "footstep", "squish").Set("continualPlayClip", B.Clip("slide"));
			root.Add<PlayerAchievementMgr>();
			Player p = root.Add<Player>();
			root.Add<Tentacles>().Set("tentacleLayerMask", (LayerMask)(level | stompLayer)).Set("tentacleGrabMask", (LayerMask)level);

			GameObject head = B.Go("Head", root).At(0, 0.5f);
			GameObject sprite = B.Go("HeadSprite", head);
			B.Svgr(B.Go("SPRITE", sprite), "head");
			GameObject ink = B.Go("InkSplat", sprite);
			B.Svgr(ink, "ink_splat");
			p.head = head.Add<Head>().Set("headSprite", sprite.transform).Set("inkSplat", ink.transform);
			p.face = Face(sprite);
			GameObject guide = B.Go("HatGuide", head).At(0.1f, 0.6f);
			GameObject guideFlipped = B.Go("HatGuideFlipped", head).At(-0.1f, 0.6f);
			GameObject anchor = B.Go("HatAnchor", head).At(0.1f, 0.6f);

			GameObject hat = B.Go("Hat", root, typeof(Rigidbody2D), typeof(SpringJoint2D)).At(0, 1.1f);
			foreach (string h in Hats) {
				GameObject one = B.Go(h, hat);
				B.Svgr(one, "hat_" + h);
				if (System.Array.IndexOf(FixedHats, h) >= 0) one.Tag("FixedHat");
			}
			p.hat = hat.Add<Hat>().Set("headGuide", guide.transform).Set("headGuideFlipped", guideFlipped.transform).Set("hatAnchor", anchor.transform);

			for (int i = 1; i <= 3; i++) {
				float x = (i - 2) * 0.3f;
				B.Go("Knee" + i, root).At(x, -0.2f);
				B.Go("ToeMarker" + i, root).At(x, -0.5f);
				B.Go("Toe" + i, root).At(x, -0.5f);
				B.Go("Pad" + i, root).At(x, -0.4f);
				GameObject leg = B.Go("LEG" + i, root, typeof(LineRenderer));
				leg.Add<Leg>().Set("baseGradient", new Gradient());
			}

			B.Go("Feet", root).At(0, -Radius).Add<Feet>().canHit = level;
			GameObject squish = B.Go("SquishHitbox", root).Tag("SquishHitbox").Layer("Player");
			CircleCollider2D sc = squish.Add<CircleCollider2D>();
			sc.radius = 0.6f;
			sc.isTrigger = true;
			p.squishHitbox = squish.Add<SquishHitbox>();
			CircleCollider2D catcher = B.Go("PresentCatcher", root).Tag("PresentCatcher").Layer("Player").At(0, 0.5f).Add<CircleCollider2D>();
			catcher.radius = 0.7f;
			catcher.isTrigger = true;
			Sensor(root, "LedgeBody", 0f).Add<LedgeBody>();
			Sensor(root, "LedgeHead", 0.7f).Add<LedgeHead>();

			GameObject shadow = B.Go("Shadow", root);
			B.Svgr(B.Go("ShadowSprite", shadow), "shadow");
			p.shadow = shadow.Add<PlayerShadow>().Set("canHit", (LayerMask)level);
			GameObject stomp = B.Go("Stomp", root, typeof(BoxCollider2D)).Tag("PlayerStomp").Layer("PlayerStomp").At(0, 0.3f);
			stomp.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.2f);
			p.stomp = stomp.Add<PlayerStomp>();
			GameObject giftAnchor = B.Go("GiftAnchor", root, typeof(Rigidbody2D)).At(0, 1.5f);
			giftAnchor.GetComponent<Rigidbody2D>().isKinematic = true;
			p.giftAnchor = giftAnchor.GetComponent<Rigidbody2D>();
			p.solidMask = level | stompLayer;
			return root;
		}

		static GameObject Sensor (GameObject root, string name, float y) {
			GameObject go = B.Go(name, root).At(0, y);
			BoxCollider2D c = go.Add<BoxCollider2D>();
			c.size = new Vector2(1f, 0.3f);
			c.isTrigger = true;
			return go;
		}

		/// <summary>The face: plain mouth/eye parts and the frame animations (blinks return to default by themselves).</summary>
		static Face Face (GameObject sprite) {
			GameObject go = B.Go("Face", sprite);
			CircleCollider2D c = go.Add<CircleCollider2D>();
			c.radius = 0.5f;
			c.isTrigger = true;
			foreach (string n in FaceParts) {
				GameObject part = B.Go(n, go, typeof(MeshRenderer));
				B.Svgr(part, n);
			}
			B.Anim<BlinkAnimation>(B.Go("ANIM_Blink", go), 6);
			B.Anim<BlinkAnimation>(B.Go("ANIM_Blink2", go), 6);
			Face f = go.Add<Face>();
			foreach (string n in new[] { "headshake:Headshake", "laugh:Laugh", "wink:Wink", "crying:Crying", "surprised:Surprised", "frowning:Frowning", "bubbling:BubbleBlow" }) {
				string[] kv = n.Split(':');
				f.Set(kv[0], B.Anim<ReturnToDefaultFaceAnim>(B.Go("ANIM_" + kv[1], go), 12));
			}
			return f;
		}
	}
}
