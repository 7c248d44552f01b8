/*
 * The connector lines of the magnifier: the two outer tangents shared by the lens circle and the
 * target circle.
 */
using UnityEngine;

namespace BelteMex.Addition.Magnifier
{
	public partial class Magnifier
	{
		/// <summary>
		/// Tangent line index (0 or 1, one on each side) touching the circle (p1, r1) at pa and
		/// the circle (p2, r2) at pb. When one circle lies inside the other there is no such line,
		/// and pa = pb = p1, which SetLineImage hides.
		/// </summary>
		void Line(int index, Vector2 p1, Vector2 p2, float r1, float r2, out Vector2 pa, out Vector2 pb)
		{
			Vector2 d = p2 - p1;
			float dist = d.magnitude;
			if (dist <= Mathf.Abs(r1 - r2))
			{
				pa = pb = p1;
				return;
			}
			Vector2 u = d / dist;
			Vector2 side = new Vector2(-u.y, u.x);
			// The touching points share the normal n, with n·u = (r1 - r2) / dist.
			float c = (r1 - r2) / dist;
			float h = Mathf.Sqrt(1 - c * c) * (index == 0 ? 1 : -1);
			Vector2 n = u * c + side * h;
			pa = p1 + n * r1;
			pb = p2 + n * r2;
		}
	}
}
