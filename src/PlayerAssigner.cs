using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class PlayerAssigner : MonoBehaviour {

	string CURR_SCENE;

	/// <summary>
	/// Rewired must be ready before its players are touched.
	/// </summary>
	IEnumerator Start () {
		while ( !ReInput.isReady ) {
			yield return null;
		}

		// if we arrived in this scene from DeathScreen, need to keep initialisation. Otherwise we can crash due to spawning multiple copies
		GameManager.gameStarted = false;

		CURR_SCENE = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

		ControllerConnectionHandler.Refresh();

		// Clearing isPlaying means everyone has to press Jump to join again, even if they played
		// before this scene.
		foreach ( Rewired.Player i in ReInput.players.Players ) {
			i.isPlaying = false;
		}
	}

	void Update () {
		// No one can join while the game is paused (timeScale 0).
		if ( !ReInput.isReady || Time.timeScale == 0 ) return;

		if ( CURR_SCENE == "GAME_MAIN" && GameManager.gameStarted ) return;

		// check for new players joining
		for ( int p_c_id = 0; p_c_id < ReInput.players.playerCount; p_c_id++ ) {
			Rewired.Player player = ReInput.players.Players[ p_c_id ];
			if ( player.isPlaying ) continue;
			// isPlaying is set before spawning, so each controller joins only once. Its Rewired
			// index doubles as the spawn slot.
			if ( player.GetButtonDown( "Jump" ) ) {
				player.isPlaying = true;
				InitNewPlayer( p_c_id );
			}
		}
	}

	/// <summary>
	/// In any other scene the join is dropped, but the controller stays marked as playing.
	/// </summary>
	void InitNewPlayer ( int p_c_id ) {
		if ( CURR_SCENE == "GAME_MAIN" ) {
			GameManager.InitNewPlayer( p_c_id );
		}
		else if ( CURR_SCENE == "SELECT_SCREEN" ) {
			PlayerCreator.InitNewPlayer( p_c_id );
		}
	}
}
