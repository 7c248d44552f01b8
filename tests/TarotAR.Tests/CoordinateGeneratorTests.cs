// CoordinateGenerator lays out axis labels with their grid lines, and refreshes them as ScaleDragView
// zooms (its scale handle) and pans (its drag area) in the mode its buttons choose.
using System.Linq;
using BelteMex.Coordinate;
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class CoordinateGeneratorTests
    {
        static RectTransform Rect(string name, Transform parent = null)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            return (RectTransform)go.transform;
        }

        static ButtonSwitch Switch(string name)
        {
            var go = Rect(name).gameObject;
            go.AddComponent<Image>();
            go.AddComponent<Button>();
            var sw = go.AddComponent<ButtonSwitch>();
            // Two empty sprite slots are enough for the switch's off and on states.
            sw.Images = new Sprite[2];
            return sw;
        }

        [Fact]
        public void LabelsFollowZoomAndDrag()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            var canvas = Rect("canvas");
            canvas.gameObject.AddComponent<Canvas>();
            var view = canvas.gameObject.AddComponent<ScaleDragView>();
            view.ResolutionInfo = canvas.gameObject.AddComponent<CanvasScaler>();
            view.Frame = Rect("frame", canvas);
            view.Drag = Rect("drag", view.Frame);
            view.ScaleDrag = Rect("handle", canvas);
            view.DragImage = view.Drag.gameObject.AddComponent<Image>();
            view.ScaleDragImage = view.ScaleDrag.gameObject.AddComponent<Image>();
            view.ButtonMove = Switch("move");
            view.ButtonScale = Switch("scale");

            var label = Rect("label");
            label.gameObject.SetActive(false);
            var source = label.gameObject.AddComponent<CoordinateText>();
            source.TextData = label.gameObject.AddComponent<Text>();
            var line = new GameObject("line");
            line.SetActive(false);
            var generator = new GameObject("generator").AddComponent<CoordinateGenerator>();
            // The labels and grid lines are generated under the drag area, so they move and scale
            // with it.
            generator.Place = view.Drag;
            generator.TextSource = source;
            generator.LineSource = line.AddComponent<LineRenderer>();
            generator.ScaleSystme = view;
            generator.StartPosition = -5;
            generator.EndPosition = 5;
            // One Step runs the start-up of the view and the generator, which builds the labels
            // from -5 to 5.
            PlayerLoop.Step();

            // X finds the X-axis label for a base value. The expected text and positions below
            // show that each base step is 20 units apart and reads 10 at scale 1, with 0 left
            // blank.
            CoordinateText X(float value) => view.Drag.GetComponentsInChildren<CoordinateText>().First(t => t.Type == CoordinateTextType.X && t.BaseValue == value);
            Assert.Equal(44, view.Drag.childCount);
            Assert.Equal(new Vector2(2400, 1800), view.Frame.sizeDelta);
            Assert.Equal("10", X(1).TextData.text);
            Assert.Equal("", X(0).TextData.text);
            Assert.Equal(new Vector3(20, 0, 0), X(1).transform.localPosition);
            Assert.Equal(0.03f, X(1).GridLine.startWidth);
            Assert.Equal(-9, X(5).GridLine.sortingOrder);
            Assert.Equal(new Vector3(20, -1000, 0), X(1).GridLine.GetPosition(1));

            // Zoom in to the top of the handle: 2 ^ (512 / 128) = 16, so the grid is 10 times finer.
            view.ButtonScaleClick();
            Assert.True(view.ScaleDragImage.enabled);
            view.ScaleDrag.anchoredPosition = new Vector2(0, 1000);
            view.UpdateData();
            // OnChangeScale is called by hand after each UpdateData; the label checks depend on
            // it.
            generator.OnChangeScale();
            Assert.Equal(16f, view.Scale);
            Assert.Equal(new Vector3(16, 16, 1), view.Drag.localScale);
            Assert.Equal("1", X(1).TextData.text);
            // Worked numbers: at scale 16, label 1 sits at x = 2 and has scale 1/16. So on screen
            // it is 2 × 16 = 32 from the origin, and it keeps its size.
            Assert.Equal(new Vector3(2, 0, 0), X(1).transform.localPosition);
            Assert.Equal(1 / 16f, X(1).transform.localScale.x);

            // Pan by 1000: 31 grid steps of 2 at this zoom, so the labels move along by 31.
            view.ButtonMoveClick();
            Assert.True(view.ButtonMove.On);
            Assert.False(view.ButtonScale.On);
            view.Drag.anchoredPosition = new Vector2(1000, 0);
            view.UpdateData();
            generator.OnChangeScale();
            // Worked numbers: label 1 moves by 31 steps of 2, from x = 2 to 2 − 62 = -60, and now
            // reads 1 − 31 = -30.
            Assert.Equal("-30", X(1).TextData.text);
            Assert.Equal(-60f, X(1).transform.localPosition.x, 3);
            // ValueScale changes only the printed numbers, and they refresh only after another
            // OnChangeScale.
            generator.ValueScale = 0.3;
            generator.OnChangeScale();
            Assert.Equal("-0.9", X(1).TextData.text);

            // Grid lines start shown, so a single switch hides them.
            generator.SwitchShowGridLine();
            Assert.False(X(1).GridLine.enabled);
        }
    }
}
