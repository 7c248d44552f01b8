/*
 * Interpolates from one value to another with one AnimationCurve per component, Curves[i] shaping
 * component i. When there are fewer curves than components, every component falls back to plain
 * linear t; Curve3 with only two curves, for example, ignores both curves.
 */
using SLua;
using UnityEngine;

namespace BelteMex.Tween {
	[CustomLuaClass]
	public class CurveTween : MonoBehaviour {

		public AnimationCurve[] Curves;

		public float Curve(float from, float to, float t) {
			if (Curves.Length > 0) {
				// With from 10, to 20 and a curve value of 0.25 the result is 12.5; curve values
				// outside 0..1 overshoot.
				return from + (to - from) * Curves[0].Evaluate(t);
			}
			return from + (to - from) * t;
		}
		public Vector2 Curve2(Vector2 from, Vector2 to, float t) {
			if (Curves.Length > 1) {
				return from + Vector2.Scale(to - from, new Vector2(Curves[0].Evaluate(t), Curves[1].Evaluate(t)));
			}
			return from + (to - from) * t;
		}
		public Vector3 Curve3(Vector3 from, Vector3 to, float t) {
			if (Curves.Length > 2) {
				return from + Vector3.Scale(to - from, new Vector3(Curves[0].Evaluate(t), Curves[1].Evaluate(t), Curves[2].Evaluate(t)));
			}
			return from + (to - from) * t;
		}
		public Vector4 Curve4(Vector4 from, Vector4 to, float t) {
			if (Curves.Length > 3) {
				return from + Vector4.Scale(to - from, new Vector4(Curves[0].Evaluate(t), Curves[1].Evaluate(t), Curves[2].Evaluate(t), Curves[3].Evaluate(t)));
			}
			return from + (to - from) * t;
		}
		public Color CurveC(Color from, Color to, float t) {
			// Color needs four curves, one each for r, g, b and a, just as Curve4 does.
			if (Curves.Length > 3) {
				float r = to.r - from.r;
				float g = to.g - from.g;
				float b = to.b - from.b;
				float a = to.a - from.a;
				return new Color(
					from.r + Curves[0].Evaluate(t) * r,
					from.g + Curves[1].Evaluate(t) * g,
					from.b + Curves[2].Evaluate(t) * b,
					from.a + Curves[3].Evaluate(t) * a
					);
			}
			return from + (to - from) * t;
		}
	}
}
