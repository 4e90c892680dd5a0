using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static World;

public class GameTests {
	/// <summary>
	/// Rooms in hierarchy order under the spawner. The tests treat index 0 as the START room and
	/// the last one as FINISH.
	/// </summary>
	static List<Room> Rooms () {
		return UnityEngine.Object.FindObjectOfType<RoomSpawner>().GetComponentsInChildren<Room>().ToList();
	}

	/// <summary>Runs frames until the condition holds (at most max); returns the frames run.</summary>
	static int Until (Func<bool> done, int max = 600) {
		// n counts frames waited, so a condition that already holds returns 0 without running a
		// frame.
		int n = 0;
		while (!done() && n < max) {
			World.Run("wait 1");
			n++;
		}
		// The condition is checked again after the loop, so running out of frames fails the test
		// instead of returning max.
		Assert.True(done(), "condition not met after " + max + " frames");
		return n;
	}

	/// <summary>1 when the start room faces left (its end at x -20), as with seed 3 on a first load; -1 when it faces right.</summary>
	static float Mirror () {
		// Mathf.Sign gives 1 for zero, so an end at x 0 counts as facing right (-1). Positions
		// multiplied by this keep the same players nearest the start room's end in either facing.
		return -Mathf.Sign(Rooms()[0].endPos.x);
	}

	/// <summary>Player `who` slams from above onto player `target`'s squish hitbox.</summary>
	static void SlamOnto (int who, int target) {
		// The slammer starts 0.3 to the right of the target and 4 above it.
		Vector3 t = P(target).transform.position;
		World.Run("pos player" + who + " " + (t.x + 0.3f) + " " + (t.y + 4) + "\nwait 2\ntap " + who + " Slam\nwait 2\nenter player" + who + "/SquishHitbox player" + target + "/SquishHitbox");
	}

	static int Poolables (Vector3 near) {
		// Distance is 2D, so z is ignored. It counts within 25 units of the given point.
		return UnityEngine.Object.FindObjectsOfType<Poolable>().Count(d => Vector2.Distance(d.transform.position, near) < 25);
	}

	[Fact]
	public void J8_SeedBuildsLevelOnGridWithTrapsParallaxPalette () {
		World.Start("GAME_MAIN", 3);
		World.Run("wait 2");
		List<Room> rooms = Rooms();
		// START is first and FINISH last (the level generation test checks this), so every CBOTTOM
		// has a room before it and after it.
		List<int> bottoms = Enumerable.Range(0, rooms.Count).Where(i => rooms[i].type == RoomSpawner.RoomType.CBOTTOM).ToList();
		Assert.NotEmpty(bottoms);
		foreach (int i in bottoms) {
			// The side wall goes on under the shaft's wall (7 either side of the shaft's middle), away from the way out.
			float away = -Mathf.Sign(rooms[i + 1].transform.position.x - rooms[i].transform.position.x);
			Assert.Equal(rooms[i - 1].transform.position.x + 7 * away, rooms[i].transform.Find("Collision/SIDEWALL").position.x, 3);
		}
		// A D room ends between its END markers, 10 below its middle.
		foreach (Room d in rooms.Where(r => r.type == RoomSpawner.RoomType.D)) Assert.True(d.endPos == (Vector2)d.transform.position + Vector2.down * 10, d.name + " ends at " + d.endPos);
		// Inactive boosters are included, so exactly one of R1's boosters must be switched on.
		Booster b = rooms.First(r => r.name.StartsWith("R1")).GetComponentsInChildren<Booster>(true).Single(x => x.gameObject.activeSelf);
		Assert.NotNull(b.transform.Find("Graphic"));
		Assert.Equal(25, b.minStrength);
		// Three background items per room, e.g. 15 rooms need 45.
		Assert.Equal(rooms.Count * 3, UnityEngine.Object.FindObjectsOfType<BackgroundItem>().Length);
		ColorManager cm = UnityEngine.Object.FindObjectOfType<ColorManager>();
		Assert.Same(cm.level_Material, ColorManager.levelMaterial);
		Color.RGBToHSV(ColorManager.colorFG, out float hue, out _, out _);
		// The foreground hue must lie outside (0.1, 0.4). A hue exactly on either bound passes.
		Assert.False(hue > 0.1f && hue < 0.4f);
		Assert.Equal(ColorManager.colorFG, Colours(cm.level_Material)["_BaseColor"]);
		Assert.Equal(ColorManager.colorFG, Colours(cm.sidewall_Material)["_BaseColor"]);
		Assert.Equal(ColorManager.slamSwitchColor, Colours(cm.slamPlatformMaterial)["_BaseColor"]);
		Assert.Equal(ColorManager.seedColor, Colours(cm.seedParticleMaterial)["_EmisColor"]);
		Assert.Equal(ColorManager.seedColor, Colours(cm.inkBubbleMaterial)["_BaseColor"]);
		foreach (Material m in new[] { cm.slipperyMaterial, cm.boosterMaterial, cm.giftMat }) Assert.True(Colours(m).ContainsKey("_BaseColor"), m.name);
		Assert.Equal(ColorManager.colorBG, UnityEngine.Object.FindObjectOfType<GradientBackground>().bottomColor);
		// A set sequence with a CBOTTOM right under a CTOP: its side wall goes one past the left end of the CTOP's side wall.
		World.Start("GAME_MAIN", 3);
		// Set returns its target, so the inner call sets overrideSequence before sequence. Both
		// are set before any frame runs, so generation reads them.
		Host.B.Set(Host.B.Set(UnityEngine.Object.FindObjectOfType<RoomSpawner>(), "overrideSequence", true), "sequence", "RRDRR");
		World.Run("wait 2");
		rooms = Rooms();
		Assert.Equal(rooms[1].transform.Find("SIDEWALL/END L").position.x - 1, rooms[2].transform.Find("Collision/SIDEWALL").position.x, 3);
	}

	/// <summary>The colours set on a material.</summary>
	static Dictionary<string, Color> Colours (Material m) {
		return (Dictionary<string, Color>)Host.B.Get(m, "colors");
	}

	[Fact]
	public void J9_RoomsWakeAndSleepWithCameraAndPoolDecals () {
		World.Start("GAME_MAIN", 3);
		World.Run("wait 20");
		List<Room> rooms = Rooms();
		Room start = rooms[0], finish = rooms.Last();
		Assert.True(start.objectLayer.gameObject.activeSelf);
		Assert.False(finish.objectLayer.gameObject.activeSelf);
		Assert.True(Poolables(start.transform.position) > 0);
		// The surface is sampled once: another init keeps the same points.
		DecalArea area = start.objectLayer.GetComponentsInChildren<DecalArea>(true)[0];
		int points = ((List<Vector2>)Host.B.Get(area, "points")).Count;
		area.InitStateAtLevelGen();
		Assert.Equal(points, ((List<Vector2>)Host.B.Get(area, "points")).Count);
		// The camera moves to the finish room. Ninety frames is enough for the start room to sleep
		// and for its decals to leave the 25-unit area.
		World.Run("pos \"Main Camera\" " + finish.transform.position.x + " " + finish.transform.position.y + "\nwait 90");
		Assert.False(start.objectLayer.gameObject.activeSelf);
		Assert.Equal(0, Poolables(start.transform.position));
		Assert.True(finish.objectLayer.gameObject.activeSelf);
		Assert.True(Poolables(finish.transform.position) > 0);
		// Flatgrass drawn at twice its size, with no rebound modifier, rustles each time it is entered.
		Transform fg = ((Transform[])Host.B.Get(UnityEngine.Object.FindObjectOfType<DecalManager>(), "decals"))[2];
		fg.Find("INNER").localScale = new Vector3(2, 2, 1);
		Pushable grass = UnityEngine.Object.Instantiate(fg).GetComponent<Pushable>();
		grass.Init();
		// Enter, exit, enter: two entries give two one-shots, and the exit plays none.
		foreach (string m in new[] { "OnTriggerEnter2D", "OnTriggerExit2D", "OnTriggerEnter2D" }) grass.gameObject.SendMessage(m, GameManager.gift.GetComponent<Collider2D>());
		Assert.Equal(2, grass.GetComponent<AudioSource>().oneShots.Count);
	}

	[Fact]
	public void J10_JoinGiftAppearsFirstCatchCountsDownDoorOpens () {
		World.Start("GAME_MAIN", 3);
		// With one joined player the gift stays uninitialised. It initialises after a second
		// player joins and both reach START1.
		World.Run("wait 5\ntap 0 Jump\nwait 10");
		Assert.Equal(1, GameManager.NumPlayersActive);
		Assert.False(GameManager.gift.initialized);
		World.Run("tap 1 Jump\nwait 70\nenter player0/SquishHitbox START1\nenter player1/SquishHitbox START1");
		Assert.True(GameManager.gift.initialized);
		Assert.Equal(Vector3.one, GameManager.gift.transform.localScale);
		Collider2D door = World.Find("DOOR").GetComponent<Collider2D>();
		// The countdown ends between 170 and 185 frames after the catch: the door is still shut at
		// 170 and open 15 frames later.
		World.Run("enter player0/PresentCatcher GIFT\nwait 170");
		Assert.Same(P(0), GameManager.gift.owner);
		Assert.False(GameManager.gameStarted);
		Assert.True(door.enabled);
		World.Run("wait 15");
		Assert.True(GameManager.gameStarted);
		Assert.False(door.enabled);
	}

	[Fact]
	public void J11_RunJumpSlamDashKickAndBodyReacts () {
		Begin();
		Player p = P(0), q = P(1);
		float x = p.transform.position.x;
		// Twenty frames held left, then twenty at rest, must carry the player more than 2 units
		// left and give the head sprite a negative x scale.
		World.Run("axis 0 \"Move Horizontal\" -1\nwait 20\naxis 0 \"Move Horizontal\" 0\nwait 20");
		Assert.True(p.transform.position.x < x - 2);
		Assert.True(World.Find("player0/Head/HeadSprite").transform.localScale.x < 0);
		World.Run("tap 0 Jump\nwait 15");
		Assert.True(p.transform.position.y > -7);
		// While the player is above -7, the shadow stays on the floor, between -9.2 and -9.
		Assert.InRange(World.Find("player0/Shadow").transform.position.y, -9.2f, -9f);
		World.Run("tap 0 Slam\nwait 2");
		Assert.True(p.slamming);
		Assert.Equal(-35, p.rbody.velocity.y);
		World.Run("wait 30\ntap 0 Dash\nwait 2");
		Assert.True(p.Dashing);
		// Negative because the player still faces left after the run.
		Assert.Equal(-28, p.rbody.velocity.x);
		Assert.Equal(Face.FaceType.Dashing, p.face.ActiveFace);
		World.Run("wait 60");
		// Player1 is put 1.2 to player0's left, the way player0 faces, at floor height -8.6.
		World.Run("pos player1 " + (p.transform.position.x - 1.2f) + " -8.6\ntap 0 Kick\nwait 2");
		Assert.True(World.Find("player0/LEG1").GetComponent<Leg>().kicking);
		Assert.False(q.canControl);
		Assert.True(q.rbody.velocity.x < 0);
		World.Run("enter player0/LedgeBody room0/Collision/Ceiling");
		for (int i = 0; i < 6; i++) World.Run("pos player0 0 8.15 room0\nwait 1");
		Assert.True(World.Find("player0/LEG3").GetComponent<Leg>().grabbing);
		Assert.True(World.Find("player0/LEG3").GetComponent<LineRenderer>().endWidth > 0.6f);
	}

	[Fact]
	public void J12_GiftStolenByBopAndKickDespawnsAndRespawnsAheadOfLeader () {
		Begin();
		Player a = P(0), b = P(1);
		Gift g = GameManager.gift;
		SlamOnto(1, 0);
		Assert.True(g.Free);
		Assert.False(a.hasGift);
		// A catch straight after the bop is refused. The same catch 8 frames later succeeds.
		World.Run("enter player1/PresentCatcher GIFT");
		Assert.True(g.Free);
		World.Run("wait 8\nenter player1/PresentCatcher GIFT\nwait 40");
		Assert.Same(b, g.owner);
		World.Run("pos player1 " + (a.transform.position.x + 1.2f) + " -8.6\ntap 0 Kick\nwait 2");
		Assert.True(g.Free);
		Assert.False(b.hasGift);
		Assert.InRange(g.rbody.velocity.x, 10.5f, 12f);
		Assert.InRange(g.rbody.velocity.y, 21.5f, 23f);
		// Uncaught, the gift dies 590 to 660 frames after the kick, and its collider is switched
		// off with it.
		Assert.InRange(Until(() => !g.alive, 700), 590, 660);
		Assert.False(g.GetComponent<Collider2D>().enabled);
		World.Run("pos player0 -5 -8.6\npos player1 15 -8.6\nwait 10");
		Assert.Same(a, GameManager.leader);
		Until(() => g.alive, 300);
		World.Run("wait 2");
		Assert.Equal(1f, World.Find("SHADOW").transform.localScale.y);
		// With the leader at -5, the gift comes back more than 2 units past it to the left, on the
		// floor between -9 and -8.
		Assert.True(g.transform.position.x < -7);
		Assert.InRange(g.transform.position.y, -9f, -8f);
	}

	[Fact]
	public void J13_LeaderWeightedCameraZoomsAndShakes () {
		Begin();
		Player a = P(0), b = P(1);
		World.Run("pos player0 -5 -8.6\nwait 240");
		Assert.Same(a, GameManager.leader);
		Transform cam = Camera.main.transform;
		// Weights 4 (leader) and 1.
		Assert.InRange(cam.position.x, (4 * -5 + b.transform.position.x) / 5 - 1, (4 * -5 + b.transform.position.x) / 5 + 1);
		float size = Camera.main.orthographicSize;
		World.Run("enter player1/SquishHitbox \"ZOOM OUT R\"\nwait 30");
		Assert.True(Camera.main.orthographicSize > size + 0.5f);
		SmoothCamera sc = cam.GetComponent<SmoothCamera>();
		SlamOnto(1, 0);
		Assert.NotEqual(Vector3.zero, sc.shakeOffset);
	}

	[Fact]
	public void J14_OffScreenDeathDummyHeadAheadJumpRespawns () {
		Begin();
		Player a = P(0), b = P(1);
		World.Run("pos player0 -5 -8.6\nwait 10\nenter player1/SquishHitbox \"DEATH R\"\nwait 1");
		Assert.False(b.alive);
		Assert.False(b.gameObject.activeSelf);
		DummyHead head = GameManager.dummyHead;
		Until(() => head.isEnabled, 120);
		// The head appears more than 2 units left of the leader.
		Assert.True(head.transform.position.x < a.transform.position.x - 2);
		World.Run("tap 1 Jump\nwait 2");
		Assert.True(b.alive);
		Assert.True(b.gameObject.activeSelf);
		// Jump brings the dead player back within 1 unit of the head.
		Assert.InRange(Vector2.Distance(b.transform.position, head.transform.position), 0, 1);
	}

	[Fact]
	public void J15_CarrierWinsPartyLevelConcludesJumpReplaysNewSeed () {
		Begin();
		Player a = P(0);
		GameManager gm = GameManager.instance;
		int seed = GamePrefs.levelSeed;
		PartyRoom party = GameManager.partyRoom;
		World.Run("enter player0/SquishHitbox PARTY\nwait 5");
		Assert.True(GameManager.won);
		Assert.True(party.podium.gameObject.activeSelf);
		Assert.InRange(Vector2.Distance(party.podiumTop.position, a.transform.position), 0, 0.5f);
		// The level cannot be replaced for at least 5 frames after the win. By frame 205 it can.
		Assert.False(GameManager.canNewLevel);
		World.Run("wait 200");
		Assert.True(GameManager.canNewLevel);
		Assert.Equal("1. pip 1\n", party.resultsText.text);
		// Jump loads a fresh scene with a new GameManager and a new seed, and keeps the same two
		// players.
		World.Run("tap 0 Jump\nwait 120");
		Assert.NotSame(gm, GameManager.instance);
		Assert.NotEqual(seed, GamePrefs.levelSeed);
		Assert.Equal(2, PersistentPlayerInfo.numPlayers);
		Assert.Equal("GAME_MAIN", SceneManager.GetActiveScene().name);
	}

	static List<string> Level (int seed) {
		World.Start("GAME_MAIN", seed);
		World.Run("wait 1");
		// Type, position and x scale of every room. One frame is enough for the level to exist.
		return Rooms().Select(r => r.type + " " + r.transform.position + " " + r.transform.localScale.x).ToList();
	}

	[Fact]
	public void LevelGen_SeedRepeatsAndRoomsChainOnGridWithTypesAndFlips () {
		// The same seed gives the same level, and a different seed gives a different one.
		Assert.Equal(Level(7), Level(7));
		Assert.NotEqual(Level(7), Level(8));
		for (int seed = 1; seed <= 12; seed++) {
			World.Start("GAME_MAIN", seed);
			World.Run("wait 1");
			List<Room> rooms = Rooms();
			Assert.Equal(RoomSpawner.RoomType.START, rooms[0].type);
			Assert.Equal(Vector3.zero, rooms[0].transform.position);
			Assert.Equal(RoomSpawner.RoomType.FINISH, rooms.Last().type);
			List<Vector2> cells = new List<Vector2>();
			bool[] flip = rooms.Select(r => r.transform.localScale.x < 0).ToArray();
			for (int i = 0; i < rooms.Count; i++) {
				// Rooms sit on a 40 by 20 grid, e.g. a room at (80, -20) is cell (2, -1).
				Vector2 c = new Vector2(rooms[i].transform.position.x / 40, rooms[i].transform.position.y / 20);
				cells.Add(c);
				// A CCUTRANS takes its own cell and the one above it.
				if (rooms[i].type == RoomSpawner.RoomType.CCUTRANS) cells.Add(c + Vector2.up);
				if (i == 0) continue;
				Vector2 d = (Vector2)(rooms[i].transform.position - rooms[i - 1].transform.position);
				d = new Vector2(d.x / 40, d.y / 20);
				// A flipped room (negative x scale) points the next step toward -x.
				int ahead = flip[i - 1] ? -1 : 1;
				string at = "seed " + seed + " room " + i;
				switch (rooms[i - 1].type) {
					case RoomSpawner.RoomType.CCU: Assert.True(d == new Vector2(ahead, 1), at); break;
					case RoomSpawner.RoomType.CCUTRANS: Assert.True(d == new Vector2(-ahead, 1), at); break;
					case RoomSpawner.RoomType.CTOP:
					case RoomSpawner.RoomType.D: Assert.True(d == Vector2.down, at); break;
					default: Assert.True(d == new Vector2(ahead, 0), at); break;
				}
				// A D room keeps the facing it came in with, and a CBOTTOM faces the room after
				// it. Any other room faces the way it was entered.
				if (rooms[i].type == RoomSpawner.RoomType.D) Assert.True(flip[i] == flip[i - 1], at);
				else if (rooms[i].type == RoomSpawner.RoomType.CBOTTOM) Assert.True(flip[i] == rooms[i + 1].transform.position.x < rooms[i].transform.position.x, at);
				else Assert.True(flip[i] == d.x < 0, at);
			}
			// No two rooms share a cell, counting each CCUTRANS's upper cell.
			Assert.Equal(cells.Count, cells.Distinct().Count());
		}
		// A hundred rooms with seed 93 start over 21 times, each after unwinding, so 1 MB of stack (a game's main thread) is enough.
		RoomSequenceGenerator gen = new GameObject("gen").AddComponent<RoomSequenceGenerator>();
		UnityEngine.Random.InitState(93);
		List<Dir> seq = null;
		// 1 << 20 is 1,048,576 bytes. A stack overflow cannot be caught and ends the test process,
		// so a generator that recurses too deeply shows up as a crash rather than a failed assert.
		Thread t = new Thread(() => seq = gen.CreateSequence(100), 1 << 20);
		t.Start();
		// Join before reading seq, which the thread assigns.
		t.Join();
		// The sequence may run past the hundred rooms requested.
		Assert.True(seq.Count >= 100);
	}

	[Fact]
	public void Leader_ByRoomFirstReachedThenDistanceToItsEnd () {
		Begin(3);
		Player a = P(0), b = P(1), c = P(2);
		float f = Mirror();
		// Players are placed in order of closeness to the start room's end, so the first order is
		// a, b, c.
		World.Run("pos player0 " + -15 * f + " -8.6\npos player1 " + 5 * f + " -8.6\npos player2 " + 15 * f + " -8.6\nwait 10");
		Assert.Equal(new[] { a, b, c }, GameManager.playerOrderList);
		// Reaching a later room outranks distance: player2 leads at room index 1 though it is
		// furthest from the start room's end. Player1 at index 2 then leads over it.
		World.Run("enter player2/SquishHitbox R1#2\nstay player2/SquishHitbox R1#2\nwait 10");
		Assert.Equal(1, c.currentRoomIndex);
		Assert.Equal(new[] { c, a, b }, GameManager.playerOrderList);
		World.Run("enter player1/SquishHitbox R1\nstay player1/SquishHitbox R1\nwait 10");
		Assert.Equal(2, b.currentRoomIndex);
		Assert.Equal(new[] { b, c, a }, GameManager.playerOrderList);
	}

	[Fact]
	public void Gift_OnlyAFreeUninkedCatcherCatchesAndABlockedKickHandsToKicker () {
		World.Start("GAME_MAIN", 3);
		World.Run("wait 5\ntap 0 Jump\ntap 1 Jump\nwait 70\nenter player0/SquishHitbox START1\nenter player1/SquishHitbox START1\nenter player0/SquishHitbox GIFT");
		Player a = P(0), b = P(1);
		Gift g = GameManager.gift;
		Assert.True(g.Free);
		b.isInked = true; // as a SeedSwitch inks
		// An inked catcher does not take the gift, which bounces up at 15 to 20.
		World.Run("enter player1/PresentCatcher GIFT");
		Assert.True(g.Free);
		Assert.InRange(g.rbody.velocity.y, 15, 20);
		World.Run("enter player0/PresentCatcher GIFT\nwait 190\npos GIFT 0 -9.2\npos player1 " + (a.transform.position.x - 1.2f) + " -8.6\ntap 1 Kick\nwait 2");
		Assert.Same(b, g.owner);
		Assert.False(a.hasGift);
		Assert.True(b.hasGift);
	}

	[Fact]
	public void Death_LeaderSparedHeadServesDeadInOrderAfterPatience () {
		Begin(3);
		Player a = P(0), b = P(1), c = P(2);
		float f = Mirror();
		World.Run("pos player0 " + -5 * f + " -8.6\npos player1 " + 5 * f + " -8.6\npos player2 " + 10 * f + " -8.6\nwait 10");
		// Player0 leads and survives DEATH L. The other two die in the order they were sent, b
		// first.
		World.Run("enter player0/SquishHitbox \"DEATH L\"\nenter player1/SquishHitbox \"DEATH L\"\nenter player2/SquishHitbox \"DEATH R\"\nwait 1");
		Assert.True(a.alive);
		Assert.Equal(new[] { b, c }, GameManager.deadPlayers);
		DummyHead head = GameManager.dummyHead;
		Until(() => head.isEnabled, 120);
		// c is second in deadPlayers, so its Jump does not bring it back while b is first.
		World.Run("tap 2 Jump\nwait 2");
		Assert.False(c.alive);
		// The head leaves 230 to 250 frames later, with b still dead.
		Assert.InRange(Until(() => !head.isEnabled, 300), 230, 250);
		Until(() => head.isEnabled, 120);
		// b's Jump does not bring it back now. The leader touching the head brings c back 10 to 25
		// frames later, leaving only b dead.
		World.Run("tap 1 Jump\nwait 2\nenter player0/SquishHitbox \"DUMMY HEAD\"\nwait 10");
		Assert.False(b.alive);
		Assert.False(c.alive);
		World.Run("wait 15");
		Assert.True(c.alive);
		Assert.Equal(new[] { b }, GameManager.deadPlayers);
	}

	[Fact]
	public void Party_CarrierFirstBouncerNopesConcludesOnceDashGoesToSelect () {
		Begin();
		Player a = P(0), b = P(1);
		PartyRoom party = GameManager.partyRoom;
		// Player1 reaching the party first is turned away: it is not counted as finished, and it
		// is bounced at -20 with control taken away.
		World.Run("enter player1/SquishHitbox PARTY\nenter player1/SquishHitbox NOPE\nenter player0/SquishHitbox NOPE");
		Assert.Equal(0, GameManager.NumFinishedPlayers);
		Assert.False(party.Entered);
		Assert.False(b.canControl);
		Assert.Equal(-20, b.rbody.velocity.x);
		Assert.True(a.canControl);
		// Entering twice still counts as one finish.
		World.Run("enter player0/SquishHitbox PARTY\nenter player0/SquishHitbox PARTY\nwait 300");
		Assert.Equal(1, GameManager.NumFinishedPlayers);
		Assert.True(GameManager.canNewLevel);
		Transform instructions = World.Find("NEW LEVEL INSTRUCTIONS").transform;
		World.Run("enter player1/SquishHitbox PARTY\nwait 185");
		Assert.Equal(2, GameManager.NumFinishedPlayers);
		Assert.Equal(Vector3.one, instructions.localScale);
		// After the second finish, Dash moves to the select screen within 300 frames.
		World.Run("tap 1 Dash\nwaitscene SELECT_SCREEN 300");
	}

	[Fact]
	public void LevelObjects_FlatgrassSlowsBoosterLaunchesSeedSwitchInksSlamTargetMovesBlindLuck () {
		// Achievements are cleared first, so BLIND_LUCK can only come from this run.
		ClearAchievements();
		Begin();
		Player a = P(0), b = P(1);
		World.Run("pos player0 0 -8.6 room1\nenter player0/SquishHitbox room1\nwait 60\nenter player0/SquishHitbox room1/Objects/Flatgrass(Clone)\naxis 0 \"Move Horizontal\" 1\nwait 30");
		Assert.Equal(1, a.flatgrasses_occupied);
		// Compared to two decimal places: on flatgrass the horizontal speed is 5.
		Assert.Equal(5, Mathf.Abs(a.rbody.velocity.x), 2);
		World.Run("axis 0 \"Move Horizontal\" 0\nexit player0/SquishHitbox room1/Objects/Flatgrass(Clone)\nenter player0/SquishHitbox room1/Objects/Booster(Clone)");
		Assert.Equal(0, a.flatgrasses_occupied);
		Assert.True(a.Boosting);
		Vector2 up = World.Find("room1/Objects/Booster(Clone)/Graphic").transform.up;
		Assert.InRange(a.rbody.velocity.magnitude, 25, 35);
		// The launch runs along the booster graphic's up direction, to within a dot product of
		// 0.999.
		Assert.InRange(Vector2.Dot(up, a.rbody.velocity.normalized), 0.999f, 1.001f);
		World.Run("pos player0 0 -8.6 room4\npos player1 -1.2 -8.6 room4\nenter player0/SquishHitbox room4\nwait 60\nenter player1/SquishHitbox room4/Objects/SeedSwitch(Clone)");
		Assert.True(b.isInked);
		Transform ink = World.Find("player1/Head/HeadSprite/InkSplat").transform;
		b.head.EnableInkSplat();
		Transform target = Rooms()[4].GetComponentsInChildren<SlamSwitchTarget>().Single().transform;
		float y = target.localPosition.y;
		// The slam target rises by 3 within 200 frames of the switch.
		Until(() => target.localPosition.y > y + 2.99f, 200);
		World.Run("pos player0 0 -8.6 room4\npos player1 -1.2 -8.6 room4\nwait 2\ntap 1 Kick\nwait 8\nenter player0/PresentCatcher GIFT");
		Assert.True(Achieved("BLIND_LUCK"));
		// The ink wears off within 200 frames, and the splat is back at unit scale.
		Until(() => !b.isInked, 200);
		Assert.Equal(Vector3.one, ink.localScale);
	}
}
