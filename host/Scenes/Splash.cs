/*
 * Builds the splash scene in code: a camera, then under one root two logo animations, an eclipse
 * SVG renderer and a publisher sprite, all wired into one SplashScreen with its fade and animation
 * timings. The first logo holds the sound clip on a disabled AudioSource, plus a SplashAudio whose
 * frame_to_play_from is 8.
 */
using UnityEngine;

namespace Host {
	/// <summary>SPLASH: the eclipse fade, two logo animations (the first with its sound), the publisher image.</summary>
	public static class Splash {
		public static void Build () {
			Prefabs.MainCamera(false);
			GameObject root = B.Go("Splash");
			GameObject logo = B.Go("Logo", root);
			SVGAnimationController anim = B.Anim<SVGAnimationController>(logo, 30);
			logo.Add<AudioSource>().clip = B.Clip("splash_sound");
			logo.GetComponent<AudioSource>().enabled = false;
			logo.Add<SplashAudio>().frame_to_play_from = 8;
			SVGAnimationController anim2 = B.Anim<SVGAnimationController>(B.Go("Logo2", root), 30);
			SplashScreen s = root.Add<SplashScreen>();
			s.fadeDuration = 1f;
			s.anim = anim;
			s.anim2 = anim2;
			s.fade_delay = 0.5f;
			s.animation_delay = 0.25f;
			s.animation_duration = 1.25f;
			s.eclipser = B.Svgr(B.Go("Eclipser", root), "eclipse");
			s.eclipseColor = Color.black;
			s.pqubefeels = B.Go("Publisher", root).Add<SpriteRenderer>();
		}
	}
}
