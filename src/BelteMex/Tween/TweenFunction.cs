/*
 * The core types of the tween engine: the phase of an update callback, the callback and easing
 * delegate shapes, the easing and loop kinds, and the easing functions themselves. Every easing
 * function maps t in 0..1 onto start..end and gives start at 0 and end at 1; back, elastic and
 * spring overshoot on the way. Run drives one value over a given time in seconds.
 */
using System.Collections;
using UnityEngine;

namespace BelteMex.Tween {

	/// <summary>
	/// Phase of an update callback: the first call, the calls in between, the last call.
	/// </summary>
	[SLua.CustomLuaClass]
	public enum RunState {
		Start,
		Running,
		End
	}

	public delegate void OnUpdateDelegate(object sender, float value, RunState state);

	public delegate float TweenDelegate(float start, float end, float t);

	[SLua.CustomLuaClass]
	public enum TweenFunctionType {
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInQuart,
		easeOutQuart,
		easeInOutQuart,
		easeInQuint,
		easeOutQuint,
		easeInOutQuint,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeInCirc,
		easeOutCirc,
		easeInOutCirc,
		linear,
		spring,
		easeInBounce,
		easeOutBounce,
		easeInOutBounce,
		easeInBack,
		easeOutBack,
		easeInOutBack,
		easeInElastic,
		easeOutElastic,
		easeInOutElastic,
		// Left out of GetEasingFunction, so a tween of this type runs its own CustomTweenFunction.
		custom
	}

	/// <summary>
	/// None plays once; PingPong swaps start and end on every pass.
	/// </summary>
	[SLua.CustomLuaClass]
	public enum LoopType {
		None,
		PingPong
	}

	[SLua.CustomLuaClass]
	public static class TweenFunction {

		/// <summary>
		/// Steps one value from start to end over time seconds of game time, one step per frame:
		/// Start with the start value, Running with eased values while t stays below 1, then End
		/// with end itself. sender is handed to onUpdate as it is.
		/// </summary>
		public static IEnumerator Run(object sender, float start, float end, float time, TweenDelegate ease, OnUpdateDelegate onUpdate) {
			onUpdate(sender, start, RunState.Start);
			if (time > 0f) {
				float t = 0f;
				yield return null;
				while (true) {
					t += UnityEngine.Time.deltaTime / time;
					if (t >= 1f) { break; }
					onUpdate(sender, ease(start, end, t), RunState.Running);
					yield return null;
				}
			}
			onUpdate(sender, end, RunState.End);
		}

		/// <summary>
		/// The function for a type; null for a value that has none, so callers can fall back to
		/// their own.
		/// </summary>
		public static TweenDelegate GetEasingFunction(TweenFunctionType type) {
			switch (type) {
				case TweenFunctionType.easeInQuad: return easeInQuad;
				case TweenFunctionType.easeOutQuad: return easeOutQuad;
				case TweenFunctionType.easeInOutQuad: return easeInOutQuad;
				case TweenFunctionType.easeInCubic: return easeInCubic;
				case TweenFunctionType.easeOutCubic: return easeOutCubic;
				case TweenFunctionType.easeInOutCubic: return easeInOutCubic;
				case TweenFunctionType.easeInQuart: return easeInQuart;
				case TweenFunctionType.easeOutQuart: return easeOutQuart;
				case TweenFunctionType.easeInOutQuart: return easeInOutQuart;
				case TweenFunctionType.easeInQuint: return easeInQuint;
				case TweenFunctionType.easeOutQuint: return easeOutQuint;
				case TweenFunctionType.easeInOutQuint: return easeInOutQuint;
				case TweenFunctionType.easeInSine: return easeInSine;
				case TweenFunctionType.easeOutSine: return easeOutSine;
				case TweenFunctionType.easeInOutSine: return easeInOutSine;
				case TweenFunctionType.easeInExpo: return easeInExpo;
				case TweenFunctionType.easeOutExpo: return easeOutExpo;
				case TweenFunctionType.easeInOutExpo: return easeInOutExpo;
				case TweenFunctionType.easeInCirc: return easeInCirc;
				case TweenFunctionType.easeOutCirc: return easeOutCirc;
				case TweenFunctionType.easeInOutCirc: return easeInOutCirc;
				case TweenFunctionType.linear: return linear;
				case TweenFunctionType.spring: return spring;
				case TweenFunctionType.easeInBounce: return easeInBounce;
				case TweenFunctionType.easeOutBounce: return easeOutBounce;
				case TweenFunctionType.easeInOutBounce: return easeInOutBounce;
				case TweenFunctionType.easeInBack: return easeInBack;
				case TweenFunctionType.easeOutBack: return easeOutBack;
				case TweenFunctionType.easeInOutBack: return easeInOutBack;
				case TweenFunctionType.easeInElastic: return easeInElastic;
				case TweenFunctionType.easeOutElastic: return easeOutElastic;
				case TweenFunctionType.easeInOutElastic: return easeInOutElastic;
			}
			return null;
		}

		// f is the curve on 0..1; every function below scales it onto start..end.
		static float map(float start, float end, float f) {
			return start + (end - start) * f;
		}

		// Power curves: in t^n, out 1-(1-t)^n, in-out joins both halves at t = 0.5.
		static float powIn(float t, int n) {
			return Mathf.Pow(t, n);
		}
		static float powOut(float t, int n) {
			return 1f - Mathf.Pow(1f - t, n);
		}
		static float powInOut(float t, int n) {
			if (t < 0.5f) {
				return Mathf.Pow(2f * t, n) / 2f;
			}
			return 1f - Mathf.Pow(2f - 2f * t, n) / 2f;
		}

		public static float linear(float start, float end, float value) {
			return map(start, end, value);
		}

		/// <summary>
		/// Rushes past the end and settles on it in damped swings.
		/// </summary>
		public static float spring(float start, float end, float value) {
			value = Mathf.Clamp01(value);
			return map(start, end, 1f - Mathf.Cos(value * Mathf.PI * 2.5f) * Mathf.Pow(1f - value, 2.2f));
		}

		public static float easeInQuad(float start, float end, float value) { return map(start, end, powIn(value, 2)); }
		public static float easeOutQuad(float start, float end, float value) { return map(start, end, powOut(value, 2)); }
		public static float easeInOutQuad(float start, float end, float value) { return map(start, end, powInOut(value, 2)); }

		public static float easeInCubic(float start, float end, float value) { return map(start, end, powIn(value, 3)); }
		public static float easeOutCubic(float start, float end, float value) { return map(start, end, powOut(value, 3)); }
		public static float easeInOutCubic(float start, float end, float value) { return map(start, end, powInOut(value, 3)); }

		public static float easeInQuart(float start, float end, float value) { return map(start, end, powIn(value, 4)); }
		public static float easeOutQuart(float start, float end, float value) { return map(start, end, powOut(value, 4)); }
		public static float easeInOutQuart(float start, float end, float value) { return map(start, end, powInOut(value, 4)); }

		public static float easeInQuint(float start, float end, float value) { return map(start, end, powIn(value, 5)); }
		public static float easeOutQuint(float start, float end, float value) { return map(start, end, powOut(value, 5)); }
		public static float easeInOutQuint(float start, float end, float value) { return map(start, end, powInOut(value, 5)); }

		public static float easeInSine(float start, float end, float value) {
			return map(start, end, 1f - Mathf.Cos(value * Mathf.PI / 2f));
		}
		public static float easeOutSine(float start, float end, float value) {
			return map(start, end, Mathf.Sin(value * Mathf.PI / 2f));
		}
		public static float easeInOutSine(float start, float end, float value) {
			return map(start, end, (1f - Mathf.Cos(value * Mathf.PI)) / 2f);
		}

		// Exponential curves are pinned to exactly 0 and 1 at their ends.
		public static float easeInExpo(float start, float end, float value) {
			return map(start, end, value <= 0f ? 0f : Mathf.Pow(2f, 10f * (value - 1f)));
		}
		public static float easeOutExpo(float start, float end, float value) {
			return map(start, end, value >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * value));
		}
		public static float easeInOutExpo(float start, float end, float value) {
			float f;
			if (value <= 0f) {
				f = 0f;
			} else if (value >= 1f) {
				f = 1f;
			} else if (value < 0.5f) {
				f = Mathf.Pow(2f, 20f * value - 10f) / 2f;
			} else {
				f = 1f - Mathf.Pow(2f, -20f * value + 10f) / 2f;
			}
			return map(start, end, f);
		}

		public static float easeInCirc(float start, float end, float value) {
			return map(start, end, 1f - Mathf.Sqrt(1f - value * value));
		}
		public static float easeOutCirc(float start, float end, float value) {
			return map(start, end, Mathf.Sqrt(1f - (value - 1f) * (value - 1f)));
		}
		public static float easeInOutCirc(float start, float end, float value) {
			float f;
			if (value < 0.5f) {
				f = (1f - Mathf.Sqrt(1f - 4f * value * value)) / 2f;
			} else {
				float u = 2f - 2f * value;
				f = (1f + Mathf.Sqrt(1f - u * u)) / 2f;
			}
			return map(start, end, f);
		}

		// A ball dropped onto the end value: four arcs, each lower than the one before.
		static float bounceOut(float t) {
			const float k = 7.5625f;
			if (t < 1f / 2.75f) {
				return k * t * t;
			}
			if (t < 2f / 2.75f) {
				t -= 1.5f / 2.75f;
				return k * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f) {
				t -= 2.25f / 2.75f;
				return k * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return k * t * t + 0.984375f;
		}
		public static float easeOutBounce(float start, float end, float value) {
			return map(start, end, bounceOut(value));
		}
		public static float easeInBounce(float start, float end, float value) {
			return map(start, end, 1f - bounceOut(1f - value));
		}
		public static float easeInOutBounce(float start, float end, float value) {
			if (value < 0.5f) {
				return map(start, end, (1f - bounceOut(1f - 2f * value)) / 2f);
			}
			return map(start, end, (1f + bounceOut(2f * value - 1f)) / 2f);
		}

		// Back curves pull away from the target first (in) or pass it and come back (out); the
		// overshoot is about 10 %.
		const float backS = 1.70158f;
		public static float easeInBack(float start, float end, float value) {
			return map(start, end, value * value * ((backS + 1f) * value - backS));
		}
		public static float easeOutBack(float start, float end, float value) {
			float u = value - 1f;
			return map(start, end, 1f + u * u * ((backS + 1f) * u + backS));
		}
		public static float easeInOutBack(float start, float end, float value) {
			const float s = backS * 1.525f;
			float f;
			if (value < 0.5f) {
				float u = 2f * value;
				f = u * u * ((s + 1f) * u - s) / 2f;
			} else {
				float u = 2f * value - 2f;
				f = (u * u * ((s + 1f) * u + s) + 2f) / 2f;
			}
			return map(start, end, f);
		}

		// Elastic curves swing like a plucked string around the start (in) or the end (out).
		public static float easeInElastic(float start, float end, float value) {
			if (value <= 0f) return start;
			if (value >= 1f) return end;
			float f = -Mathf.Pow(2f, 10f * value - 10f) * Mathf.Sin((10f * value - 10.75f) * (2f * Mathf.PI / 3f));
			return map(start, end, f);
		}
		public static float easeOutElastic(float start, float end, float value) {
			if (value <= 0f) return start;
			if (value >= 1f) return end;
			float f = Mathf.Pow(2f, -10f * value) * Mathf.Sin((10f * value - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
			return map(start, end, f);
		}
		public static float easeInOutElastic(float start, float end, float value) {
			if (value <= 0f) return start;
			if (value >= 1f) return end;
			float w = 2f * Mathf.PI / 4.5f;
			float f;
			if (value < 0.5f) {
				f = -(Mathf.Pow(2f, 20f * value - 10f) * Mathf.Sin((20f * value - 11.125f) * w)) / 2f;
			} else {
				f = Mathf.Pow(2f, -20f * value + 10f) * Mathf.Sin((20f * value - 11.125f) * w) / 2f + 1f;
			}
			return map(start, end, f);
		}
	}
}
