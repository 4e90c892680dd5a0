// Stands in for GoKit's tween properties: ScaleTweenProperty and the properties behind the GoTweenConfig methods (public properties found by name).
using System.Reflection;
using UnityEngine;

/// <summary>
/// GoKit's properties take the elapsed time and apply the ease themselves, while these are handed
/// progress that is already eased.
/// </summary>
public abstract class AbstractTweenProperty {
	internal bool isRelative;
	internal object target;

	internal AbstractTweenProperty copy () {
		return (AbstractTweenProperty)MemberwiseClone();
	}

	// takes the start value from the target
	internal abstract void init (object target);
	// t is the eased progress
	internal abstract void apply (float t);

	internal PropertyInfo find (string name) {
		return target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
	}
}

public abstract class AbstractVector3TweenProperty : AbstractTweenProperty {
	internal Vector3 endValue, startValue, diffValue;

	internal AbstractVector3TweenProperty (Vector3 endValue, bool isRelative) {
		this.endValue = endValue;
		this.isRelative = isRelative;
	}

	internal abstract Vector3 value { get; set; }

	internal override void init (object target) {
		this.target = target;
		bind();
		startValue = value;
		diffValue = isRelative ? endValue : endValue - startValue;
	}

	internal virtual void bind () { }

	internal override void apply (float t) {
		value = startValue + diffValue * t;
	}
}

public sealed class ScaleTweenProperty : AbstractVector3TweenProperty {
	public ScaleTweenProperty (Vector3 endValue, bool isRelative = false) : base(endValue, isRelative) { }

	internal override Vector3 value {
		get { return ((Transform)target).localScale; }
		set { ((Transform)target).localScale = value; }
	}
}

sealed class Vector3TweenProperty : AbstractVector3TweenProperty {
	readonly string name;
	PropertyInfo info;

	internal Vector3TweenProperty (string name, Vector3 endValue, bool isRelative) : base(endValue, isRelative) {
		this.name = name;
	}

	internal override void bind () {
		info = find(name);
	}

	internal override Vector3 value {
		get { return (Vector3)info.GetValue(target); }
		set { info.SetValue(target, value); }
	}
}

// rotation/localRotation tween the euler angles, so a relative 360 turns all the way round
sealed class EulerTweenProperty : AbstractVector3TweenProperty {
	readonly bool local;

	internal EulerTweenProperty (bool local, Vector3 endValue, bool isRelative) : base(endValue, isRelative) {
		this.local = local;
	}

	internal override Vector3 value {
		get {
			Transform t = (Transform)target;
			return local ? t.localRotation.eulerAngles : t.rotation.eulerAngles;
		}
		set {
			Transform t = (Transform)target;
			Quaternion q = Quaternion.Euler(value.x, value.y, value.z);
			if (local) t.localRotation = q;
			else t.rotation = q;
		}
	}
}

class FloatTweenProperty : AbstractTweenProperty {
	readonly string name;
	readonly float endValue;
	float startValue, diffValue;
	protected PropertyInfo info;

	internal FloatTweenProperty (string name, float endValue, bool isRelative) {
		this.name = name;
		this.endValue = endValue;
		this.isRelative = isRelative;
	}

	internal virtual float value {
		get { return (float)info.GetValue(target); }
		set { info.SetValue(target, value); }
	}

	internal override void init (object target) {
		this.target = target;
		info = find(name);
		startValue = value;
		diffValue = isRelative ? endValue : endValue - startValue;
	}

	internal override void apply (float t) {
		value = startValue + diffValue * t;
	}
}

sealed class Vector3YTweenProperty : FloatTweenProperty {
	internal Vector3YTweenProperty (string name, float endValue, bool isRelative) : base(name, endValue, isRelative) { }

	internal override float value {
		get { return ((Vector3)info.GetValue(target)).y; }
		set {
			Vector3 v = (Vector3)info.GetValue(target);
			v.y = value;
			info.SetValue(target, v);
		}
	}
}

sealed class ColorTweenProperty : AbstractTweenProperty {
	readonly string name;
	readonly Color endValue;
	Color startValue, diffValue;
	PropertyInfo info;

	internal ColorTweenProperty (string name, Color endValue, bool isRelative) {
		this.name = name;
		this.endValue = endValue;
		this.isRelative = isRelative;
	}

	internal override void init (object target) {
		this.target = target;
		info = find(name);
		startValue = (Color)info.GetValue(target);
		diffValue = isRelative ? endValue : new Color(endValue.r - startValue.r, endValue.g - startValue.g, endValue.b - startValue.b, endValue.a - startValue.a);
	}

	internal override void apply (float t) {
		Color s = startValue, d = diffValue;
		info.SetValue(target, new Color(s.r + d.r * t, s.g + d.g * t, s.b + d.b * t, s.a + d.a * t));
	}
}
