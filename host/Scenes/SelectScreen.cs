/*
 * Builds the SELECT_SCREEN scene in a fixed order: camera and UI from Prefabs, then the localised
 * phrases, then a walled floor under a "Level" object. A PlayerCreator is wired to one spawn
 * point, status marker and customiser pod per pedestal, to copies of the player colours, and to
 * the animation controllers of four kick buttons. The ready zone with its not-ready checker comes
 * next, and the guide with its controller pictures and arrows comes last. Everything is placed
 * from PedestalX and fixed offsets, so moving a pedestal's x moves its spawn point, status and pod
 * together.
 */
using TMPro;
using UnityEngine;

namespace Host {
	/// <summary>
	/// SELECT_SCREEN: four pedestals (SP1..SP4 on the floor) with their statuses and customiser pods, the colour
	/// and hat kick buttons, the ready zone, the guide, the controller pictures and the localised phrases.
	/// </summary>
	public static class SelectScreen {
		/// <summary>
		/// There is one x per player slot, 4 units apart; index i serves SP(i+1), its status and
		/// its pod.
		/// </summary>
		public static readonly float[] PedestalX = { -6f, -2f, 2f, 6f };

		public static void Build () {
			Prefabs.MainCamera(true);
			Prefabs.UI();
			Phrases();
			GameObject level = B.Go("Level");
			// The floor is 1 thick and centred at y -0.5, so its top is at y 0, where the spawn
			// points sit, and it spans x -15 to 15. The walls at ±13.5 are 1 wide, leaving 26
			// units between their inner faces.
			B.Go("Floor", level, typeof(BoxCollider2D)).Layer("Level").At(0, -0.5f).GetComponent<BoxCollider2D>().size = new Vector2(30f, 1f);
			foreach (float x in new[] { -13.5f, 13.5f }) B.Go("Wall", level, typeof(BoxCollider2D)).Layer("Level").At(x, 5f).GetComponent<BoxCollider2D>().size = new Vector2(1f, 12f);

			// Before the PlayerAssigner, so the instructions start (showing Steam) before it signals the controllers.
			GameObject ci = B.Go("ControllerInstructions", level);
			SelectScreenControllerInstructions sci = ci.Add<SelectScreenControllerInstructions>();
			sci.controller_steam = B.Go("Steam", ci);
			sci.controller_switch_single = B.Go("SwitchSingle", ci);
			sci.controller_switch_both = B.Go("SwitchBoth", ci);
			// PlayerAssigner and PlayerCreator share this object, and the SP transforms are
			// created as its children.
			GameObject pc = B.Go("PlayerCreator", level, typeof(PlayerAssigner));
			PlayerCreator creator = pc.Add<PlayerCreator>();
			SpawnPoint[] statuses = new SpawnPoint[4];
			for (int i = 0; i < 4; i++) {
				creator.Set("SP" + (i + 1), B.Go("SP" + (i + 1), pc).At(PedestalX[i], 0).transform);
				// Each status sits 1.5 below its pedestal and is stored in slot order for
				// statusTransforms.
				GameObject st = B.Go("Status" + (i + 1), level, typeof(AudioSource)).At(PedestalX[i], -1.5f);
				B.Svgr(B.Go("Status", st), "status");
				B.Svgr(B.Go("Tick", st), "tick");
				statuses[i] = st.Add<SpawnPoint>();
				Pod(level, i);
			}
			creator.Set("playerPrefab", Prefabs.Player.transform)
				.Set("unspawnedPlayerObj", Prefabs.UnspawnedPlayer.transform)
				.Set("playerPersistence", Prefabs.PlayerPersistence.transform)
				.Set("transitionManagerTransform", Prefabs.TransitionManager.transform)
				.Set("playerColors", (Color[])Prefabs.PlayerColors.Clone())
				.Set("statusTransforms", statuses);
			creator.playerColours = new System.Collections.Generic.List<Color>(Prefabs.PlayerColours);
			// Colour buttons stand at x ±8 and hat buttons at ±10, between the outer pedestals at
			// ±6 and the walls. amanam0 to amanam3 receive each button's graphic animation
			// controller.
			creator.amanam0 = KickButton(level, "ChangeColour", -8f);
			creator.amanam1 = KickButton(level, "ChangeHat", -10f);
			creator.amanam2 = KickButton(level, "ChangeColour", 8f);
			creator.amanam3 = KickButton(level, "ChangeHat", 10f);

			GameObject notReady = B.Go("NotReadyZone", level, typeof(BoxCollider2D)).At(0, 4f);
			notReady.GetComponent<BoxCollider2D>().isTrigger = true;
			GameObject ready = B.Go("ReadyZone", level, typeof(BoxCollider2D)).At(0, 0.5f);
			ready.GetComponent<BoxCollider2D>().isTrigger = true;
			// At 6 by 1 and y 0.5, the ready zone covers x -3 to 3 just above the floor, taking in
			// the two inner pedestals at ±2.
			ready.GetComponent<BoxCollider2D>().size = new Vector2(6f, 1f);
			ready.Add<ReadySlower>();
			ReadyUpper ru = ready.Add<ReadyUpper>();
			// The starting text is the same string, "ready?", that Phrases registers for each
			// language.
			ru.readyText = Text(B.Go("ReadyText", ready), "ready?");
			ru.Set("nrc", notReady.Add<NotReadyChecker>());

			Guide(level);
		}

		/// <summary>The phrases the game asks Lean.Localization for, per language.</summary>
		static void Phrases () {
			B.Go("LeanLocalization", null, typeof(Lean.Localization.LeanLocalization));
			// Each language gets a text for the key "ready?"; English's text equals the key.
			Lean.Localization.LeanLocalization.SetPhrase("English", "ready?", "ready?");
			Lean.Localization.LeanLocalization.SetPhrase("French", "ready?", "prêts ?");
			Lean.Localization.LeanLocalization.SetPhrase("German", "ready?", "bereit?");
			Lean.Localization.LeanLocalization.SetPhrase("Spanish", "ready?", "¿listos?");
		}

		static TextMeshPro Text (GameObject go, string text) {
			TextMeshPro t = go.Add<TextMeshPro>();
			t.text = text;
			return t;
		}

		/// <summary>A kick button: trigger body (squish), graphic with its pop animation, solid collider a slam kicks.</summary>
		static SVGAnimationController KickButton (GameObject level, string name, float x) {
			GameObject go = B.Go(name, level, typeof(BoxCollider2D)).At(x, 0.5f);
			go.GetComponent<BoxCollider2D>().isTrigger = true;
			B.Audio(go, "button_kick");
			GameObject graphic = B.Go("Graphic", go);
			SVGAnimationController anim = B.Anim<SVGAnimationController>(graphic, 12);
			// All four buttons get direction 1, whichever side they stand on.
			go.Add<KickButton>().Set("graphic", graphic.transform).direction = 1;
			// This solid child collider is on the Level layer, unlike the trigger body on its
			// parent.
			B.Go("Collider", go, typeof(BoxCollider2D), typeof(KickButtonCollider)).Layer("Level");
			return anim;
		}

		/// <summary>A customiser pod: ready text, progress icons and the colour and hat previews.</summary>
		static void Pod (GameObject level, int i) {
			GameObject pod = B.Go("Pod" + (i + 1), level).At(PedestalX[i], 3f);
			Text(B.Go("ReadyText", pod), "ready!");
			GameObject icons = B.Go("ProgressIcons", pod);
			ProgressIcons pi = icons.Add<ProgressIcons>();
			// Each icon's field names are built from its name: n for the transform, n + "Off" set
			// to grey and n + "On" set to white, e.g. hat, hatOff, hatOn.
			foreach (string n in new[] { "scribble", "hat", "tick" }) {
				GameObject ic = B.Go(n, icons);
				B.Svgr(ic, "icon_" + n);
				pi.Set(n, ic.transform).Set(n + "Off", B.Grey).Set(n + "On", Color.white);
			}
			CustomiserPod cp = pod.Add<CustomiserPod>();
			cp.Set("progress", B.Svgr(B.Go("Progress", pod), "progress"))
				.Set("colourInstruction", "kick to change colour").Set("hatInstruction", "kick to change hat");
			// Each name serves as the field name, the child object's name and B.Svgr's second
			// argument.
			foreach (string n in new[] { "scribble", "scribbleNext", "scribblePrev", "hattle", "hattleNext", "hattlePrev" }) {
				cp.Set(n, B.Svgr(B.Go(n, pod), n));
			}
		}

		static void Guide (GameObject level) {
			GameObject g = B.Go("Guide", level).At(0, 6f);
			SelectGuideFlow sg = g.Add<SelectGuideFlow>();
			// The guide text starts empty.
			sg.Set("guideText", Text(B.Go("GuideText", g), ""));
			// Controller button pictures get a PositionWobbler; the arrows below do not.
			foreach (string n in new[] { "cont_buttonJump", "cont_buttonKick", "cont_bumper", "cont_start", "cont_analog" }) {
				GameObject b = B.Go(n, g);
				B.Svgr(b, n);
				b.Add<PositionWobbler>();
				sg.Set(n, b.transform);
			}
			foreach (string n in new[] { "arrowJump", "arrowKick", "arrowDash", "arrowStart" }) {
				GameObject a = B.Go(n, g);
				B.Svgr(a, n);
				sg.Set(n, a.transform);
			}
			sg.Set("colorEnabled", Color.white).Set("colorFlashing", B.Hex("F23355")).Set("colorDisabled", B.Grey);
		}
	}
}
