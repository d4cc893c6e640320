// Small working replacement of the GoKit tween library (config, easing, enums), written from its callers; not the library's code.
using System.Collections.Generic;
using UnityEngine;

// Linear, then In, Out and InOut of each family in turn.
public enum GoEaseType {
	Linear,
	SineIn, SineOut, SineInOut,
	QuadIn, QuadOut, QuadInOut,
	CubicIn, CubicOut, CubicInOut,
	QuartIn, QuartOut, QuartInOut,
	QuintIn, QuintOut, QuintInOut,
	ExpoIn, ExpoOut, ExpoInOut,
	CircIn, CircOut, CircInOut,
	BackIn, BackOut, BackInOut,
	ElasticIn, ElasticOut, ElasticInOut,
	BounceIn, BounceOut, BounceInOut
}

public enum GoLoopType { RestartFromBeginning, PingPong }

public enum GoUpdateType { Update, FixedUpdate }

// What a tween does; it holds no per-tween state, so one config can serve many tweens.
public class GoTweenConfig {
	internal enum Kind { Position, Rotation, Scale }

	internal struct Property {
		internal Kind kind;
		internal Vector3 value;
		internal Quaternion rotation;
		internal bool isRelative;
	}

	internal readonly List<Property> properties = new List<Property>();
	internal GoEaseType easeType;
	internal GoUpdateType updateType;
	public int iterations = 1; // -1 repeats forever
	public GoLoopType loopType;

	// World position; relative adds to the start position.
	public GoTweenConfig position(Vector3 endValue, bool isRelative = false) {
		properties.Add(new Property { kind = Kind.Position, value = endValue, isRelative = isRelative });
		return this;
	}

	// World rotation.
	public GoTweenConfig rotation(Quaternion endValue) {
		properties.Add(new Property { kind = Kind.Rotation, rotation = endValue });
		return this;
	}

	// Uniform local scale; relative adds to the start scale.
	public GoTweenConfig scale(float endValue, bool isRelative) {
		properties.Add(new Property { kind = Kind.Scale, value = Vector3.one * endValue, isRelative = isRelative });
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType) {
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig setUpdateType(GoUpdateType updateType) {
		this.updateType = updateType;
		return this;
	}

	// Eased progress for t in 0..1 (Back and Elastic overshoot).
	internal static float Ease(GoEaseType type, float t) {
		if (type == GoEaseType.Linear) { return t; }
		int family = ((int)type - 1) / 3, mode = ((int)type - 1) % 3;
		if (mode == 0) { return In(family, t); }
		if (mode == 1) { return 1 - In(family, 1 - t); }
		return t < 0.5f ? In(family, 2 * t) / 2 : 1 - In(family, 2 - 2 * t) / 2;
	}

	static float In(int family, float t) {
		switch (family) {
		case 0: return 1 - Mathf.Cos(t * Mathf.PI / 2);
		case 1: return t * t;
		case 2: return t * t * t;
		case 3: return t * t * t * t;
		case 4: return t * t * t * t * t;
		case 5: return t <= 0 ? 0 : Mathf.Pow(2, 10 * (t - 1));
		case 6: return 1 - Mathf.Sqrt(Mathf.Max(0, 1 - t * t));
		case 7: return t * t * (2.70158f * t - 1.70158f);
		case 8: return t <= 0 || t >= 1 ? t : -Mathf.Pow(2, 10 * (t - 1)) * Mathf.Sin((t - 1.075f) * 2 * Mathf.PI / 0.3f);
		default: return 1 - BounceOut(1 - t);
		}
	}

	static float BounceOut(float t) {
		if (t < 1 / 2.75f) { return 7.5625f * t * t; }
		if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
