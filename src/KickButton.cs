/*
 * A physical button that squishes when touched and acts when slammed. A plain touch or a
 * SquishHitbox trigger runs SquishInner. A slam runs KickAction, which plays a sound, applies the
 * button's action and plays a bigger stretch. After each animation, can_squish blocks new
 * animations for 0.25 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KickButton : MonoBehaviour {
	[HideInInspector] public Player player;

	[SerializeField] public int direction;
	[SerializeField] Transform graphic;

	bool touching;
	Vector3 squishScale = new Vector3( 0.9f, 0.95f, 1f);
	Vector3 kickScale = new Vector3( 0.6f, 1.75f, 1f );
	bool can_squish = true;

	GoTweenConfig squishConfig;

	List<Color> colours = new List<Color>();

	AudioClipPlayer _audio;

	void Start () {
		PlayerCreator p = FindObjectOfType<PlayerCreator>();
		if ( p != null ) {
			colours = p.playerColours;
		}

		_audio = GetComponent<AudioClipPlayer>();

		squishConfig = new GoTweenConfig().setEaseType( GoEaseType.BackOut ).scale( 1f, false ); 
	}

	/// <summary>
	/// Killing the graphic's running tweens first keeps an older scale tween from fighting the new
	/// one as it eases back to 1 over 1 s.
	/// </summary>
	public void SquishInner () {
		if ( !can_squish ) return;
		
		graphic.transform.localScale = squishScale;
		Go.killAllTweensWithTarget( graphic );
		Go.to( graphic, 1f, squishConfig );

		StartCoroutine( HandleSquish() );
	}

	IEnumerator HandleSquish () {
		can_squish = false;
		yield return new WaitForSeconds( 0.25f );
		can_squish = true;
	}

	void OnTriggerEnter2D ( Collider2D other ) {
		if ( !other.CompareTag("SquishHitbox") ) return;
		SquishInner();
	}

	// Player's kick
	public void KickAction ( Player playa ) {
		// The kicker replaces any player set earlier, so the change applies to whoever slammed the
		// button.
		player = playa;
		_audio.PlayClipOnce( "button_kick", 2f, 1f );

		// if it's the colour start button
		if ( gameObject.name == "ChangeColour" ) {
			SwitchColour( 1 );
		}
		// if it's the hat start button
		else if ( gameObject.name == "ChangeHat" ) {
			SwitchHat( 1 );
		}
		else if ( gameObject.CompareTag("SECRET") ) {
			GameManager.partyRoom.FOUND_SECRET = true;
		}
			// limit for shenanigans
				if ( !can_squish ) return;

				// Same as SquishInner, but with a taller, narrower snap and a 0.85 s return.
				graphic.transform.localScale = kickScale;
				Go.killAllTweensWithTarget( graphic );
				Go.to( graphic, 0.85f, squishConfig );

				StartCoroutine( HandleSquish() );
		
	}

	/// <summary>
	/// Same taken-colour search as CustomiserPod.SwitchColour, always stepping forward here and
	/// updating no swatches.
	/// </summary>
	void SwitchColour ( int direction ) {
		int currIndex = colours.IndexOf( player.headColor );

		Color target = Color.black;
		List<Color> takenColors = new List<Color>();
		foreach ( Player p in PlayerCreator.joinedPlayers ) {
			if ( p == player ) continue;
			takenColors.Add( p.headColor );
		}

		do {
			currIndex += direction;
			if ( currIndex > colours.Count - 1 ) currIndex = 0;
			if ( currIndex < 0 ) currIndex = colours.Count - 1;
			target = colours[ currIndex ];
		} while ( takenColors.Contains( target ) );

		player.CycleColor( target );
	}

	void SwitchHat ( int direction ) {
		player.hat.CycleHat( direction );
	}
}
