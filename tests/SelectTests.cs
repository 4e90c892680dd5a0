/*
 * Tests for the player-select scene: each test starts the scene fresh through World.Start and
 * drives it with input-script lines. Controllers join by jumping, kick the colour and hat buttons,
 * step through the on-screen guide, and enter the ready zone to count down into GAME_MAIN.
 * Assertions read player fields, scene objects found by path, and the static PlayerCreator and
 * PersistentPlayerInfo lists that carry choices into the game scene. Because this state is static,
 * World.Start resets it before each test, and test parallelization is disabled.
 */
using System.Collections.Generic;
using Host;
using SVGImporter;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static World;

public class SelectTests {
	static readonly List<Color> Colours = Prefabs.PlayerColours;

	static string Text (string path) {
		return World.Find(path).GetComponent<TMPro.TextMeshPro>().text;
	}

	/// <summary>The given controllers press Jump, then they land on their pedestals.</summary>
	static void Join (params int[] ids) {
		World.Run("wait 2");
		// Each tap gets its own two-frame wait, so joins happen one at a time in the order given.
		foreach (int id in ids) World.Run("tap " + id + " Jump\nwait 2");
		// Sixty frames let the joined players fall and settle on their pedestals before the test
		// checks them.
		World.Run("wait 60");
	}

	/// <summary>Puts the player left of a button (ChangeColour at x -8, ChangeHat at -10), facing it, and kicks.</summary>
	static void KickButton (int id, float buttonX) {
		// Placing the player one unit left of the button (x -9 for the colour button at -8) at y
		// 0.4 puts it on the floor, in kick reach.
		World.Run("pos player" + id + " " + (buttonX - 1) + " 0.4\ntap " + id + " Kick\nwait 20");
	}

	[Fact]
	public void J4_JumpJoinsPlayerOnPedestal () {
		World.Start("SELECT_SCREEN");
		Join(1);
		Player p = P(1);
		Assert.Equal(new[] { p }, PlayerCreator.joinedPlayers);
		// The pedestal and colour follow the controller id: controller 1 lands on PedestalX[1] and
		// gets Colours[1]. Its placeholder 1 is hidden, while placeholder 0 stays active.
		Assert.Equal(SelectScreen.PedestalX[1], p.transform.position.x, 2);
		Assert.InRange(p.transform.position.y, 0.3f, 0.5f);
		Assert.Equal(Colours[1], p.headColor);
		Assert.False(PlayerCreator.unspawnedPlayers[1].gameObject.activeSelf);
		Assert.True(PlayerCreator.unspawnedPlayers[0].gameObject.activeSelf);
		Assert.True(World.Find("Status2/Status").transform.localScale.x > 0.1f);
	}

	[Fact]
	public void J5_KickingColourAndHatButtonsCustomises () {
		World.Start("SELECT_SCREEN");
		Join(0);
		KickButton(0, -8);
		KickButton(0, -10);
		Player p = P(0);
		// Player 0 starts on Colours[0], and one colour kick moves it to Colours[1], which no one
		// holds.
		Assert.Equal(Colours[1], p.headColor);
		Assert.Equal(Colours[1], World.Find("player0/Head/HeadSprite/SPRITE").GetComponent<SVGRenderer>().color);
		Assert.Equal(1, p.hat.GetHatIndex());
		Assert.True(World.Find("player0/Hat/Cap").activeSelf);
	}

	[Fact]
	public void J6_GuideAdvancesThroughJoinKickDashStart () {
		World.Start("SELECT_SCREEN");
		Join(0, 1);
		Assert.Contains("kick", Text("Guide/GuideText"));
		World.Run("tap 0 Kick\ntap 1 Kick\nwait 30");
		Assert.Contains("dash", Text("Guide/GuideText"));
		World.Run("tap 0 Dash\ntap 1 Dash\nwait 30");
		Assert.Contains("start", Text("Guide/GuideText"));
		Assert.True(World.Find("Guide/arrowStart").activeSelf);
	}

	[Fact]
	public void J7_ReadyUpCountsDownIntoGameWithChoices () {
		World.Start("SELECT_SCREEN");
		Join(0, 1);
		KickButton(1, -8);
		KickButton(1, -10);
		World.Run("enter player1/SquishHitbox ReadyZone\nenter player0/SquishHitbox ReadyZone\nwait 5");
		Assert.Equal("3...", Text("ReadyZone/ReadyText"));
		World.Run("waitscene GAME_MAIN 400");
		Assert.Equal(2, PersistentPlayerInfo.numPlayers);
		// Player 1 kicked each button once (Colours[1] to Colours[2], hat 0 to 1), while player 0
		// kept its defaults. Player 1's entries come first in each list.
		Assert.Equal(new[] { 1, 0 }, PersistentPlayerInfo.controllers);
		Assert.Equal(new[] { Colours[2], Colours[0] }, PersistentPlayerInfo.colors);
		Assert.Equal(new[] { 1, 0 }, PersistentPlayerInfo.hatIndices);
	}

	[Fact]
	public void ColourKicksSkipColoursOthersHoldAndWrapAround () {
		World.Start("SELECT_SCREEN");
		Join(0, 1, 2);
		List<Color> seen = new List<Color>();
		for (int i = 0; i < 4; i++) {
			KickButton(1, -8);
			seen.Add(P(1).headColor);
		}
		// Players 0, 1 and 2 hold Colours[0] to Colours[2]. Player 1 skips the held Colours[2] and
		// goes 3, 4, 5. It then wraps, skips Colours[0] held by player 0, and lands back on its
		// own Colours[1].
		Assert.Equal(new[] { Colours[3], Colours[4], Colours[5], Colours[1] }, seen);
	}

	[Fact]
	public void HatButtonOnlySquishesOnTouch_SlamAndKicksCycleAndWrap () {
		World.Start("SELECT_SCREEN");
		Join(0);
		Player p = P(0);
		// Landing on the hat button and touching it without a slam leaves the player on top of it,
		// near y 1.4, with the hat unchanged.
		World.Run("pos player0 -10 3\nwait 40\ncollide player0 ChangeHat/Collider\nwait 2");
		Assert.InRange(p.transform.position.y, 1.3f, 1.5f);
		Assert.Equal(0, p.hat.GetHatIndex());
		World.Run("tap 0 Jump\nwait 10\ntap 0 Slam\nwait 3\ncollide player0 ChangeHat/Collider\nwait 20");
		Assert.Equal(1, p.hat.GetHatIndex());
		List<int> seen = new List<int>();
		for (int i = 0; i < 5; i++) {
			KickButton(0, -10);
			seen.Add(p.hat.GetHatIndex());
			if (seen.Count == 1) Assert.Equal("Head", p.hat.transform.parent.name);
		}
		// Kicks step through the hats 2 to 5, then wrap to 0.
		Assert.Equal(new[] { 2, 3, 4, 5, 0 }, seen);
		p.hat.SetHat(2);
		p.hat.SetHat(4);
		Assert.Equal("Head", p.hat.transform.parent.name);
	}

	[Fact]
	public void GuideWaitsForEveryJoinedPlayer () {
		World.Start("SELECT_SCREEN");
		Join(0);
		Assert.Contains("join", Text("Guide/GuideText"));
		Join(1);
		// Player 0 has done both the kick and the dash, but the guide waits until player 1 kicks
		// as well.
		World.Run("tap 0 Kick\ntap 0 Dash\nwait 30");
		Assert.Contains("kick", Text("Guide/GuideText"));
		World.Run("tap 1 Kick\nwait 30");
		Assert.Contains("dash", Text("Guide/GuideText"));
		World.Run("tap 1 Dash\nwait 30");
		Assert.Contains("start", Text("Guide/GuideText"));
	}

	[Fact]
	public void ReadyUpNeedsTwo_PlayersInNotReadyZoneStayOut () {
		World.Start("SELECT_SCREEN");
		Join(0, 1);
		World.Run("enter player1/SquishHitbox NotReadyZone\nenter player0/SquishHitbox ReadyZone\nwait 30");
		// One player in ReadyZone plus one in NotReadyZone is not enough to start; a third player
		// entering ReadyZone makes two and starts the count.
		Assert.Equal("ready?", Text("ReadyZone/ReadyText"));
		Join(2);
		World.Run("enter player2/SquishHitbox ReadyZone\nwait 5");
		Assert.Equal("3...", Text("ReadyZone/ReadyText"));
	}

	[Fact]
	public void ReadyUpLeavingZoneMidCountdownCancels () {
		World.Start("SELECT_SCREEN");
		Join(0, 1);
		World.Run("enter player0/SquishHitbox ReadyZone\nenter player1/SquishHitbox ReadyZone\nwait 70");
		Assert.Equal("2...", Text("ReadyZone/ReadyText"));
		// Exiting with the player root instead of its SquishHitbox leaves player 0's count at 1,
		// as the later check shows.
		World.Run("exit player0 ReadyZone");
		Assert.Equal(1, P(1).flatgrasses_occupied);
		World.Run("exit player1/SquishHitbox ReadyZone\nwait 200");
		Assert.Equal(Lean.Localization.LeanLocalization.GetTranslationText("ready?"), Text("ReadyZone/ReadyText"));
		Assert.Equal(0, P(1).flatgrasses_occupied);
		Assert.Equal(1, P(0).flatgrasses_occupied);
		World.Run("exit player0/SquishHitbox ReadyZone");
		Assert.Equal(0, P(0).flatgrasses_occupied);
		Assert.Equal("SELECT_SCREEN", SceneManager.GetActiveScene().name);
		Assert.Empty(PersistentPlayerInfo.controllers);
	}
}
