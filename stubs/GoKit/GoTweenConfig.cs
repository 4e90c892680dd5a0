// Stands in for GoKit's GoTweenConfig, GoTweenCollectionConfig, the ease/loop/update enums and the easing curves.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only the curves GoEase computes are listed here, while GoKit's GoEaseType has more, such as the
/// In, Out and InOut forms of each family.
/// </summary>
public enum GoEaseType { Linear, SineOut, SineInOut, CubicIn, CircInOut, ExpoIn, ExpoOut, ExpoInOut, BackOut, BackInOut, ElasticOut }

/// <summary>
/// GoKit also names RestartFromBeginning, which has no name in this stub.
/// </summary>
public enum GoLoopType { PingPong = 1 }

/// <summary>
/// GoKit also names Update, LateUpdate and FixedUpdate, which have no names in this stub.
/// </summary>
public enum GoUpdateType { TimeScaleIndependentUpdate = 1 }

public class GoTweenConfig {
	internal readonly List<AbstractTweenProperty> properties = new List<AbstractTweenProperty>();
	internal int iterations = 1;
	internal GoLoopType loopType;
	internal GoUpdateType updateType;
	internal Action<AbstractGoTween> onCompleteHandler;
	public GoEaseType easeType;

	public GoTweenConfig scale (Vector3 endValue, bool isRelative = false) {
		return addTweenProperty(new ScaleTweenProperty(endValue, isRelative));
	}

	public GoTweenConfig scale (float endValue, bool isRelative = false) {
		return scale(new Vector3(endValue, endValue, endValue), isRelative);
	}

	public GoTweenConfig position (Vector3 endValue, bool isRelative = false) {
		return vector3Prop("position", endValue, isRelative);
	}

	public GoTweenConfig localPosition (Vector3 endValue, bool isRelative = false) {
		return vector3Prop("localPosition", endValue, isRelative);
	}

	public GoTweenConfig rotation (Vector3 endValue, bool isRelative = false) {
		return addTweenProperty(new EulerTweenProperty(false, endValue, isRelative));
	}

	public GoTweenConfig localRotation (Vector3 endValue, bool isRelative = false) {
		return addTweenProperty(new EulerTweenProperty(true, endValue, isRelative));
	}

	public GoTweenConfig vector3Prop (string propertyName, Vector3 endValue, bool isRelative = false) {
		return addTweenProperty(new Vector3TweenProperty(propertyName, endValue, isRelative));
	}

	public GoTweenConfig vector3YProp (string propertyName, float endValue, bool isRelative = false) {
		return addTweenProperty(new Vector3YTweenProperty(propertyName, endValue, isRelative));
	}

	public GoTweenConfig floatProp (string propertyName, float endValue, bool isRelative = false) {
		return addTweenProperty(new FloatTweenProperty(propertyName, endValue, isRelative));
	}

	public GoTweenConfig colorProp (string propertyName, Color endValue, bool isRelative = false) {
		return addTweenProperty(new ColorTweenProperty(propertyName, endValue, isRelative));
	}

	public GoTweenConfig addTweenProperty (AbstractTweenProperty tweenProp) {
		properties.Add(tweenProp);
		return this;
	}

	public GoTweenConfig clearProperties () {
		properties.Clear();
		return this;
	}

	public GoTweenConfig clearEvents () {
		onCompleteHandler = null;
		return this;
	}

	public GoTweenConfig setEaseType (GoEaseType easeType) {
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig setIterations (int iterations, GoLoopType loopType) {
		this.iterations = iterations;
		this.loopType = loopType;
		return this;
	}

	public GoTweenConfig setUpdateType (GoUpdateType setUpdateType) {
		updateType = setUpdateType;
		return this;
	}

	public GoTweenConfig onComplete (Action<AbstractGoTween> onComplete) {
		onCompleteHandler = onComplete;
		return this;
	}
}

public class GoTweenCollectionConfig {
	internal int iterations = 1;
	internal GoLoopType loopType;

	public GoTweenCollectionConfig setIterations (int iterations) {
		this.iterations = iterations;
		return this;
	}
}

static class GoEase {
	// t is the linear progress 0..1; Back and Elastic overshoot on purpose
	internal static float apply (GoEaseType ease, float t) {
		const float back = 1.70158f, backInOut = back * 1.525f;
		switch (ease) {
		case GoEaseType.SineOut: return (float)Math.Sin(t * Math.PI / 2);
		case GoEaseType.SineInOut: return (float)(-0.5 * (Math.Cos(Math.PI * t) - 1));
		case GoEaseType.CubicIn: return t * t * t;
		case GoEaseType.CircInOut:
			return t < 0.5f ? (float)(1 - Math.Sqrt(1 - 4 * t * t)) / 2 : (float)(Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1) / 2;
		case GoEaseType.ExpoIn: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
		case GoEaseType.ExpoOut: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
		case GoEaseType.ExpoInOut:
			if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
			return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : (2 - (float)Math.Pow(2, -20 * t + 10)) / 2;
		case GoEaseType.BackOut: {
			float u = t - 1;
			return 1 + (back + 1) * u * u * u + back * u * u;
		}
		case GoEaseType.BackInOut: {
			if (t < 0.5f) {
				float u = 2 * t;
				return u * u * ((backInOut + 1) * u - backInOut) / 2;
			}
			float v = 2 * t - 2;
			return (v * v * ((backInOut + 1) * v + backInOut) + 2) / 2;
		}
		case GoEaseType.ElasticOut:
			if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
			return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
		default: return t;
		}
	}
}
