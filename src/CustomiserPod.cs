/*
 * Drives one player's customisation pod on the select screen. It shows three swatches: the
 * player's colour between its neighbours in the colour list, later replaced by three hats. Init
 * binds the player to the pod's kick buttons, enters Colour mode and grows the colour swatches in.
 * KickAction routes each kick's direction to SwitchColour or SwitchHat according to mode.
 * SwitchMode shrinks the colour swatches; its completion handler then loads the hat art, grows the
 * hats and starts endless bobbing chains that CleanupTweens destroys. Init reads colours and
 * progressIcons, which Start fills, so Start must run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CustomiserPod : MonoBehaviour {
	[HideInInspector] public Mode mode;
	[HideInInspector] public Player player;

	Hat hat;

	[SerializeField] SVGImporter.SVGRenderer progress;
	[SerializeField] Color colorHalfDone;
	[SerializeField] Color colorWholeDone;
	[SerializeField] string colourInstruction;
	[SerializeField] string hatInstruction;

	[SerializeField] SVGImporter.SVGRenderer scribble;
	[SerializeField] SVGImporter.SVGRenderer scribbleNext;
	[SerializeField] SVGImporter.SVGRenderer scribblePrev;

	[SerializeField] SVGImporter.SVGRenderer hattle;
	[SerializeField] SVGImporter.SVGRenderer hattleNext;
	[SerializeField] SVGImporter.SVGRenderer hattlePrev;

	ProgressIcons progressIcons;

	const float flutterDelay = 0.075f;
	const float waitBeforeFlutter = 0.5f;

	/// <summary>
	/// Endless bobbing chains started by SwitchMode; they never finish on their own, so
	/// CleanupTweens is where they are destroyed.
	/// </summary>
	List<GoTweenChain> tweenChains = new List<GoTweenChain>();

	PlayerCreator playerCreator;
	List<Color> colours;

	Transform readyText;

	bool canSwitchMode = false;

	/// <summary>
	/// Kept so SwitchMode can destroy the colour grow-in flow if it is still running when the hats
	/// take over.
	/// </summary>
	GoTweenFlow initScribbles;

	void Start () {
		playerCreator = FindObjectOfType<PlayerCreator>();
		colours = playerCreator.playerColours;
		readyText = GetComponentInChildren<TextMeshPro>().transform;
		readyText.gameObject.SetActive(false);

		progressIcons = GetComponentInChildren<ProgressIcons>();

		// All six swatches start hidden; Init reveals the colour ones and SwitchMode the hat ones.
		scribble.gameObject.SetActive(false);
		scribbleNext.gameObject.SetActive(false);
		scribblePrev.gameObject.SetActive(false);
		hattle.gameObject.SetActive(false);
		hattleNext.gameObject.SetActive(false);
		hattlePrev.gameObject.SetActive(false);

		progress.color = Color.clear;
	}

	IEnumerator DelayAllowSwitchMode () {
		if ( canSwitchMode ) yield return null;
		yield return new WaitForSeconds( 1.25f );
		canSwitchMode = true;
	}


	public void Init ( Player player ) {
		this.player = player;
		KickButton[] kickButtons = transform.GetComponentsInChildren<KickButton>();
		foreach ( KickButton kb in kickButtons ) {
			kb.player = this.player;
		}

		// show the first card
		mode = Mode.Colour;

		progressIcons.EnableButton( ProgressIcons.Icon.Scribble );
		scribble.gameObject.SetActive( true );
		scribbleNext.gameObject.SetActive( true );
		scribblePrev.gameObject.SetActive( true );

		// The next swatch's authored scale is saved before all three are zeroed. The main swatch
		// grows back to scale 1, while prev and next both grow to that saved scale.
		Vector3 oldScaleMain = scribbleNext.transform.localScale;
		scribble.transform.localScale = scribblePrev.transform.localScale = scribbleNext.transform.localScale = Vector3.zero;

		GoTweenConfig mainConfig = new GoTweenConfig().setEaseType( GoEaseType.BackOut ).scale( 1f, false );
		GoTweenConfig nextPrevConfig = new GoTweenConfig().setEaseType( GoEaseType.BackOut ).scale( oldScaleMain, false );
		GoTween mainGrow = new GoTween( scribble.transform, 1f, mainConfig );
		GoTween prevGrow = new GoTween( scribblePrev.transform, 1f, nextPrevConfig );
		GoTween nextGrow = new GoTween( scribbleNext.transform, 1f, nextPrevConfig );


		// Staggered grow-in: prev starts at 0.5 s, main at 0.575 s and next at 0.65 s, each
		// lasting 1 s, so the flow ends at 1.65 s.
		initScribbles = new GoTweenFlow();
		initScribbles.insert( 0.5f, prevGrow );
		initScribbles.insert( 0.575f, mainGrow );
		initScribbles.insert( 0.65f, nextGrow );
		initScribbles.autoRemoveOnComplete = true;
		initScribbles.play();

		// Neighbours wrap around the list: with four colours and the head colour at index 0, next
		// is index 1 and prev is index 3. If the head colour is missing, IndexOf gives -1, so next
		// is index 0 and prev is the last entry.
		int pColIndex = colours.IndexOf( player.headColor );
		scribble.color = player.headColor;
		scribbleNext.color = colours[ ( pColIndex + 1 ) % colours.Count ];
		scribblePrev.color = colours[ ( ( pColIndex - 1 ) < 0 ) ? colours.Count - 1 : ( pColIndex - 1 ) ];
	}

	/// <summary>
	/// Moves from colour to hat selection: the hat swatches are zeroed and shown at once, while the
	/// colour swatches shrink away before the hats grow.
	/// </summary>
	void SwitchMode () {
		mode = Mode.Hat;
		progressIcons.EnableButton( ProgressIcons.Icon.Hat );
		initScribbles.destroy();

		// Saved before zeroing; the main hat grows back to its own authored scale and both
		// neighbours grow to the prev hat's scale.
		Vector3 oldScaleMain = hattle.transform.localScale;
		Vector3 oldScaleNP = hattlePrev.transform.localScale;
		hattlePrev.transform.localScale = hattleNext.transform.localScale = hattle.transform.localScale = Vector3.zero;
		hattle.gameObject.SetActive( true );
		hattleNext.gameObject.SetActive( true );
		hattlePrev.gameObject.SetActive( true );

		// shrink currents
		GoTweenConfig shrinkAway = new GoTweenConfig().scale(0f, false).setEaseType( GoEaseType.SineOut );
		// Shrink runs on next, main and prev at 0 s, 0.05 s and 0.1 s, each lasting 0.1 s, so all
		// three reach zero by 0.2 s.
		GoTweenFlow shrinkFlow = new GoTweenFlow();
		float inc = 0.05f;
		float dur = 0.1f;
		shrinkFlow.insert( 0f, new GoTween( scribbleNext.transform, dur, shrinkAway ) );
		shrinkFlow.insert( inc, new GoTween( scribble.transform, dur, shrinkAway ) );
		shrinkFlow.insert( inc * 2, new GoTween( scribblePrev.transform, dur, shrinkAway ) );
		shrinkFlow.play();
		shrinkFlow.autoRemoveOnComplete = true;
		// Everything below waits for the shrink to complete, so the colour swatches are hidden
		// only after reaching zero scale.
		shrinkFlow.setOnCompleteHandler(c => {
			scribble.gameObject.SetActive( false );
			scribbleNext.gameObject.SetActive( false );
			scribblePrev.gameObject.SetActive( false );

			Transform hPrev = player.hat.GetHatAt( -1 );
			Transform hNext = player.hat.GetHatAt( 1 );

			// set hat art:
			// main
			hattle.vectorGraphics = player.hat.GetActiveSVG().vectorGraphics;
			// next/prev
			hattlePrev.vectorGraphics = hPrev.GetComponent<SVGImporter.SVGRenderer>().vectorGraphics;
			hattleNext.vectorGraphics = hNext.GetComponent<SVGImporter.SVGRenderer>().vectorGraphics;

			// grow back all scale
			GoTweenConfig mainConfig = new GoTweenConfig().setEaseType( GoEaseType.BackOut ).scale( oldScaleMain, false );
			GoTweenConfig nextPrevConfig = new GoTweenConfig().setEaseType( GoEaseType.BackOut ).scale( oldScaleNP, false );
			GoTween mainGrow = new GoTween( hattle.transform, 1f, mainConfig );
			GoTween prevGrow = new GoTween( hattlePrev.transform, 1f, nextPrevConfig );
			GoTween nextGrow = new GoTween( hattleNext.transform, 1f, nextPrevConfig );

			GoTweenFlow hatGrow = new GoTweenFlow();
			hatGrow.insert( 0.5f, prevGrow );
			hatGrow.insert( 0.575f, mainGrow );
			hatGrow.insert( 0.65f, nextGrow );
			hatGrow.autoRemoveOnComplete = true;
			hatGrow.play();

			// make them bounce up and down a bit
			var m1 = new GoTween(hattle.transform, 1f, new GoTweenConfig().position(Vector3.up * 0.1f, true).setEaseType( GoEaseType.CircInOut ) );
			var m2 = new GoTween(hattle.transform, 1f, new GoTweenConfig().position(Vector3.down * 0.1f, true).setEaseType( GoEaseType.CircInOut ) );

			m1.autoRemoveOnComplete = true;
			m2.autoRemoveOnComplete = true;

			GoTweenChain h = new GoTweenChain( new GoTweenCollectionConfig().setIterations(-1)).append( m1 ).append( m2 );
			h.play();
			tweenChains.Add( h );

			// swap next
			m1 = new GoTween(hattleNext.transform, 1f, new GoTweenConfig().position(Vector3.up * 0.1f, true).setEaseType( GoEaseType.CircInOut ) );
			m2 = new GoTween(hattleNext.transform, 1f, new GoTweenConfig().position(Vector3.down * 0.1f, true).setEaseType( GoEaseType.CircInOut ) );

			m1.autoRemoveOnComplete = true;
			m2.autoRemoveOnComplete = true;

			// The neighbours append the down move before the up move, so they move opposite to the
			// main hat.
			h = new GoTweenChain( new GoTweenCollectionConfig().setIterations(-1)).append( m2 ).append( m1 );
			h.play();
			tweenChains.Add( h );

			// swap prev
			m1 = new GoTween(hattlePrev.transform, 1f, new GoTweenConfig().position(Vector3.up * 0.1f, true).setEaseType( GoEaseType.CircInOut ) );
			m2 = new GoTween(hattlePrev.transform, 1f, new GoTweenConfig().position(Vector3.down * 0.1f, true).setEaseType( GoEaseType.CircInOut ) );

			m1.autoRemoveOnComplete = true;
			m2.autoRemoveOnComplete = true;

			h = new GoTweenChain( new GoTweenCollectionConfig().setIterations(-1)).append( m2 ).append( m1 );
			h.play();
			tweenChains.Add( h );
		});
	}

	/// <summary>
	/// Steps through colours in the given direction, wrapping at both ends, and skips any colour
	/// held by another joined player. Example: four colours, current index 1, direction +1, index 2
	/// held by someone else; index 2 is skipped and index 3 is chosen.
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

		// also show prev and next in UI:
		scribble.color = target;
		// The neighbours shown are the raw list neighbours of the chosen colour, whether or not
		// another player holds them.
		scribbleNext.color = colours[ (currIndex + 1) % colours.Count ];
		scribblePrev.color = colours[ ( ( currIndex - 1 ) < 0 ) ? colours.Count - 1 : ( currIndex - 1 ) ];
	}

	/// <summary>
	/// Cycles the player's hat, then reloads the art of all three hat swatches from the new active
	/// hat and its neighbours.
	/// </summary>
	void SwitchHat ( int direction ) {
		player.hat.CycleHat( direction );

		Transform hPrev = player.hat.GetHatAt( -1 );
		Transform hNext = player.hat.GetHatAt( 1 );

		// set hat art:
		// main
		hattle.vectorGraphics = player.hat.GetActiveSVG().vectorGraphics;
		// next/prev
		hattlePrev.vectorGraphics = hPrev.GetComponent<SVGImporter.SVGRenderer>().vectorGraphics;
		hattleNext.vectorGraphics = hNext.GetComponent<SVGImporter.SVGRenderer>().vectorGraphics;
	}

	// Player has kicked
	public void KickAction ( int direction ) {
		// advance/reverse the vector selection (in terms of ordered list)
		if ( mode == Mode.Colour ) {
			SwitchColour( direction );
		}
		else if ( mode == Mode.Hat ) {
			// Any other mode, such as Ready, matches neither branch, so the kick does nothing.
			SwitchHat( direction );
		}
	}

	public void CleanupTweens () {
		foreach ( GoTweenChain tc in tweenChains ) {
			tc.destroy();
		}
	}

	public enum Mode { Colour, Hat, Ready };
}
