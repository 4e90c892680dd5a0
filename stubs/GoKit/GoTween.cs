// Stands in for GoKit's tweens: AbstractGoTween, GoTween, and the GoTweenChain/GoTweenFlow collections.
using System;
using System.Collections.Generic;

public abstract class AbstractGoTween {
	internal enum State { Running, Complete, Destroyed }

	internal State state = State.Running;
	internal float duration;
	internal int iterations = 1;
	internal GoLoopType loopType;
	internal GoUpdateType updateType;
	internal bool isReversed;
	internal bool started;
	internal double elapsed;
	internal Action<AbstractGoTween> onCompleteHandler;

	public bool autoRemoveOnComplete { get; set; } = true;
	public float timeScale { get; set; } = 1f;

	internal double totalDuration { get { return iterations < 0 ? double.PositiveInfinity : (double)duration * iterations; } }

	internal abstract void init ();
	// applies the pose at `time` within one iteration (0..duration)
	internal abstract void apply (double time);

	internal void update (float deltaTime) {
		if (state != State.Running) return;
		seek(elapsed + (isReversed ? -deltaTime : deltaTime) * timeScale);
		if (isReversed ? elapsed <= 0 : elapsed >= totalDuration) finish();
	}

	internal void seek (double time) {
		if (!started) {
			started = true;
			init();
		}
		elapsed = Math.Max(0, Math.Min(time, totalDuration));
		if (totalDuration - elapsed < 1e-6) elapsed = totalDuration;
		else if (elapsed < 1e-6) elapsed = 0;
		int iteration;
		double local;
		if (elapsed >= totalDuration) {
			iteration = iterations - 1;
			local = duration;
		} else {
			iteration = duration > 0 ? (int)(elapsed / duration) : 0;
			local = elapsed - (double)iteration * duration;
		}
		if (loopType == GoLoopType.PingPong && iteration % 2 == 1) local = duration - local;
		apply(local);
	}

	void finish () {
		state = State.Complete;
		if (onCompleteHandler != null) onCompleteHandler(this);
		if (autoRemoveOnComplete) Go.removeTween(this);
	}

	public virtual void complete () {
		if (state != State.Running) return;
		if (iterations < 0) {
			if (!started) seek(0);
			apply(isReversed ? 0 : duration);
		} else {
			seek(isReversed ? 0 : totalDuration);
		}
		finish();
	}

	public virtual void destroy () {
		state = State.Destroyed;
		Go.removeTween(this);
	}

	public virtual void play () {
		if (state == State.Destroyed) return;
		state = State.Running;
		if (!Go.contains(this)) Go.addTween(this);
	}

	public virtual void reverse () {
		isReversed = !isReversed;
	}

	/// <summary>
	/// skipDelay is ignored here because this stub has no delays, whereas GoKit's restart uses it
	/// to decide whether the tween's delay runs again.
	/// </summary>
	public void restart (bool skipDelay = true) {
		if (state == State.Destroyed) return;
		state = State.Running;
		seek(isReversed ? totalDuration : 0);
	}

	public void setOnCompleteHandler (Action<AbstractGoTween> onComplete) {
		onCompleteHandler = onComplete;
	}
}

public sealed class GoTween : AbstractGoTween {
	internal readonly object target;
	readonly GoEaseType easeType;
	readonly List<AbstractTweenProperty> properties = new List<AbstractTweenProperty>();

	public GoTween (object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null) {
		this.target = target;
		this.duration = duration;
		easeType = config.easeType;
		iterations = config.iterations;
		loopType = config.loopType;
		updateType = config.updateType;
		onCompleteHandler = onComplete ?? config.onCompleteHandler;
		// each tween gets its own copies: configs and properties are shared between tweens and reused
		foreach (AbstractTweenProperty p in config.properties) properties.Add(p.copy());
	}

	internal override void init () {
		foreach (AbstractTweenProperty p in properties) p.init(target);
	}

	internal override void apply (double time) {
		float t = GoEase.apply(easeType, duration > 0 ? (float)(time / duration) : 1f);
		foreach (AbstractTweenProperty p in properties) p.apply(t);
	}
}

public abstract class AbstractGoTweenCollection : AbstractGoTween {
	internal readonly List<KeyValuePair<float, AbstractGoTween>> items = new List<KeyValuePair<float, AbstractGoTween>>();

	internal AbstractGoTweenCollection (GoTweenCollectionConfig config) {
		iterations = config.iterations;
		loopType = config.loopType;
	}

	internal void add (float startTime, AbstractGoTween tween) {
		items.Add(new KeyValuePair<float, AbstractGoTween>(startTime, tween));
		duration = Math.Max(duration, (float)(startTime + tween.totalDuration));
	}

	internal override void init () { }

	internal override void apply (double time) {
		// Members outside their span are first settled at their nearest end (only when that changes them),
		// then the members inside their span are applied, so an active member always has the last word.
		foreach (KeyValuePair<float, AbstractGoTween> it in items) {
			AbstractGoTween t = it.Value;
			double local = time - it.Key;
			if (t.state == State.Destroyed || (local >= 0 && local <= t.totalDuration)) continue;
			if (!t.started && local < 0) continue;
			double edge = local < 0 ? 0 : t.totalDuration;
			if (!t.started || t.elapsed != edge) t.seek(edge);
		}
		foreach (KeyValuePair<float, AbstractGoTween> it in items) {
			double local = time - it.Key;
			if (it.Value.state != State.Destroyed && local >= 0 && local <= it.Value.totalDuration) it.Value.seek(local);
		}
	}

	internal void killTarget (object target) {
		foreach (KeyValuePair<float, AbstractGoTween> it in items) {
			GoTween g = it.Value as GoTween;
			if (g != null && g.target == target) g.state = State.Destroyed;
			AbstractGoTweenCollection c = it.Value as AbstractGoTweenCollection;
			if (c != null) c.killTarget(target);
		}
	}

	public override void destroy () {
		foreach (KeyValuePair<float, AbstractGoTween> it in items) it.Value.destroy();
		base.destroy();
	}
}

public sealed class GoTweenChain : AbstractGoTweenCollection {
	public GoTweenChain (GoTweenCollectionConfig config) : base(config) { }

	public GoTweenChain append (AbstractGoTween tween) {
		add(duration, tween);
		return this;
	}
}

public sealed class GoTweenFlow : AbstractGoTweenCollection {
	public GoTweenFlow () : base(new GoTweenCollectionConfig()) { }

	public GoTweenFlow insert (float startTime, AbstractGoTween tween) {
		add(startTime, tween);
		return this;
	}
}
