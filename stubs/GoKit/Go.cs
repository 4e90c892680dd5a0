// Stands in for GoKit's Go (tween manager): a hidden DontDestroyOnLoad object advances the running tweens once a frame.
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour {
	static Go runner;
	static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();

	public static GoTween to (object target, float duration, GoTweenConfig config) {
		GoTween tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	public static void addTween (AbstractGoTween tween) {
		if (runner == null) {
			// A missing runner means a fresh start (first use or PlayerLoop.Reset): old tweens belong to a world that is gone.
			tweens.Clear();
			GameObject go = new GameObject("GoKit");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<Go>();
		}
		if (!tweens.Contains(tween)) tweens.Add(tween);
	}

	public static bool removeTween (AbstractGoTween tween) {
		return tweens.Remove(tween);
	}

	internal static bool contains (AbstractGoTween tween) {
		return tweens.Contains(tween);
	}

	public static void killAllTweensWithTarget (object target) {
		foreach (AbstractGoTween t in tweens.ToArray()) {
			GoTween g = t as GoTween;
			if (g != null && g.target == target) g.destroy();
			AbstractGoTweenCollection c = t as AbstractGoTweenCollection;
			if (c != null) c.killTarget(target);
		}
	}

	void Update () {
		foreach (AbstractGoTween t in tweens.ToArray()) {
			if (!tweens.Contains(t)) continue;
			GoTween g = t as GoTween;
			if (g != null && g.target is Object && (Object)g.target == null) {
				tweens.Remove(t);
				continue;
			}
			t.update(t.updateType == GoUpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
		}
	}
}
