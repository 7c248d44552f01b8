// Magnifier: its two connector lines are the outer tangents of the lens and target circles, and DoScale
// closes and opens the lens with its tweens, handing the parts between the roots.
using BelteMex.Addition.Magnifier;
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class MagnifierTests
    {
        /// <summary>
        /// SetParent with false keeps the local layout, so anchoredPosition and the square
        /// sizeDelta are taken as given. Roots are built with size 0.
        /// </summary>
        static RectTransform Part(string name, Transform parent, Vector2 at, float size)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var rt = (RectTransform)go.transform;
            rt.anchoredPosition = at;
            rt.sizeDelta = new Vector2(size, size);
            return rt;
        }

        // The line image from pa, its length and angle giving pb: tangent to the circle at (p1, r1) and at (p2, r2).
        static void Tangent(Image line, Vector2 p1, float r1, Vector2 p2, float r2)
        {
            // The line's anchored position is one end, pa. Its z rotation gives the direction and
            // its width gives the length, which together produce the other end, pb.
            Vector2 pa = line.rectTransform.anchoredPosition;
            float ang = line.rectTransform.localEulerAngles.z * Mathf.Deg2Rad;
            Vector2 pb = pa + new Vector2(Mathf.Cos(ang), Mathf.Sin(ang)) * line.rectTransform.sizeDelta.x;
            // Each end must lie on its own circle, within 2 decimals of the radius. The segment
            // must also be perpendicular to the radius at pa, which is the condition for a
            // tangent.
            Assert.Equal(r1, Vector2.Distance(pa, p1), 2);
            Assert.Equal(r2, Vector2.Distance(pb, p2), 2);
            Assert.Equal(0f, Vector3.Dot(pb - pa, pa - p1), 1);
        }

        [Fact]
        public void LensLinesTouchBothCirclesAndTheLensClosesAndOpens()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            var canvas = new GameObject("canvas", typeof(RectTransform), typeof(Canvas));
            var root = Part("root", canvas.transform, Vector2.zero, 0);
            // The root stays inactive while its fields are assigned, so the Magnifier's startup
            // sees them all once the root is activated further down.
            root.gameObject.SetActive(false);
            var m = root.gameObject.AddComponent<Magnifier>();
            m.MagnifierRoot = root;
            m.ScaleRoot = Part("scaleRoot", root, Vector2.zero, 0);
            // The lens is centred at (200, 0) with size 200, giving radius 100, which is the
            // RadiusMagnifier asserted below. The target is at (-100, 0) with size 50, giving
            // radius 25.
            m.DragBody = Part("lens", root, new Vector2(200, 0), 200);
            m.Target = Part("target", root, new Vector2(-100, 0), 50);
            m.ScaleControl = Part("corner", m.DragBody, new Vector2(100, 100), 20);
            // The target's UIDragElement is read later to show that closing the lens stops the
            // target from being dragged.
            foreach (var t in new[] { m.DragBody, m.Target, m.ScaleControl }) t.gameObject.AddComponent<UIDragElement>();
            m.LineA = Part("lineA", root, Vector2.zero, 2).gameObject.AddComponent<Image>();
            m.LineB = Part("lineB", root, Vector2.zero, 2).gameObject.AddComponent<Image>();
            m.TweenTime = 0.5f;
            int opened = 0;
            // Counts OnEndOfOpening so that a full close-then-open cycle can be shown to fire it
            // exactly once.
            m.OnEndOfOpening.AddPersistentListener(() => opened++);
            root.gameObject.SetActive(true);
            PlayerLoop.Step();

            Assert.Equal(100f, m.RadiusMagnifier, 3);
            Tangent(m.LineA, new Vector2(200, 0), 100, new Vector2(-100, 0), 25);
            Tangent(m.LineB, new Vector2(200, 0), 100, new Vector2(-100, 0), 25);
            // The start points have y values of opposite sign, so one line runs above the axis and
            // one below. They are the two distinct outer tangents, not the same tangent twice.
            Assert.True(m.LineA.rectTransform.anchoredPosition.y * m.LineB.rectTransform.anchoredPosition.y < 0);
            // ScaleRoot is placed at the target's centre, (-100, 0).
            Assert.Equal(new Vector2(-100, 0), m.ScaleRoot.anchoredPosition);

            // The first DoScale closes the lens. After 0.6 s, which is past the 0.5 s tween, the
            // scale is zero, the lens hangs under ScaleRoot and the target can no longer be
            // dragged.
            m.DoScale();
            PlayerLoop.RunFor(0.6f);
            Assert.False(m.IsExpanded);
            Assert.Equal(Vector3.zero, m.ScaleRoot.localScale);
            Assert.Same(m.ScaleRoot, m.DragBody.parent);
            Assert.False(m.Target.GetComponent<UIDragElement>().Dragable);

            // The second DoScale reopens the lens. It goes back under root at its former (200, 0),
            // so the reparenting kept its place, and OnEndOfOpening has fired once over both
            // calls.
            m.DoScale();
            PlayerLoop.RunFor(0.6f);
            Assert.Equal(Vector3.one, m.ScaleRoot.localScale);
            Assert.Same(root, m.DragBody.parent);
            Assert.Equal(new Vector2(200, 0), m.DragBody.anchoredPosition);
            Assert.True(m.Target.GetComponent<UIDragElement>().Dragable);
            Assert.Equal(1, opened);

            // A target inside the lens has no outer tangent: the lines hide.
            m.Target.anchoredPosition = new Vector2(180, 0);
            // The lines are updated directly with no frame stepped. The target centre is 20 from
            // the lens centre, and 20 + 25 = 45 is less than 100, so the target circle sits inside
            // the lens.
            m.UpdateLine();
            Assert.False(m.LineA.enabled);
        }
    }
}
