// SimpleAnimation with SimpleAnimationClip, SimpleAnimationData and SimpleAnimationVariableTable: a clip
// pushed by name plays its key frames each fixed step, along its curve, with its events and a jump that
// reads a variable.
using System.Collections.Generic;
using BelteMex;
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// Receives the key frame's event, found by the method name Hear, and keeps every parameter in
    /// call order.
    /// </summary>
    public class KeyFrameEvents : MonoBehaviour
    {
        public readonly List<string> Heard = new List<string>();
        public void Hear(string param) { Heard.Add(param); }
    }

    public class SimpleAnimationTests
    {
        [Fact]
        public void PushedClipPlaysItsKeyFramesAndLoopsWhileItsVariableSaysSo()
        {
            var drag = UIScene.Begin();
            Time.fixedDeltaTime = 1 / 60f;
            var image = UIScene.Add<Image>("Walker", drag.transform, 50, 50);
            var events = drag.gameObject.AddComponent<KeyFrameEvents>();
            var table = drag.gameObject.AddComponent<SimpleAnimationVariableTable>();
            // laps starts at 1, the value the jump key reads when it sends play back for another
            // lap.
            table.Variables = new[] { new SimpleAnimationVariable { Name = "laps", Value = 1 } };
            var animation = drag.gameObject.AddComponent<SimpleAnimation>();
            animation.Variables = table;
            // Key 0 moves the image from its default (0, 0) toward key 1's (100, 0) over 4 steps.
            // Key 1 also writes red, raises lap and holds for 2 steps. Key 2 jumps two keys back,
            // to key 0, when its laps condition holds.
            animation.Data = new[]
            {
                new SimpleAnimationClip
                {
                    Name = "walk",
                    Data = new[]
                    {
                        new SimpleAnimationData { Target = image, ValueToWrite = FieldMask.Position, UseCurve = FieldMask.Position, AnimateTime = 4 },
                        new SimpleAnimationData { Target = image, ValueToWrite = FieldMask.Position | FieldMask.ImageColor, Position = new Vector2(100, 0),
                            Color = new Color(1, 0, 0), AnimateTime = 2, EventParam = "lap", EventInfo = new DelegateInformation { TargetBehaviour = events, TargetMethod = "Hear" } },
                        new SimpleAnimationData { Jump = JumpCondition.JumpIfBigger, JumpVariable = "laps", JumpTargetOffset = -2, AnimateTime = 0 },
                    }
                }
            };
            UIScene.Wake(drag);
            var clip = animation.Data[0];

            animation.Push("walk");
            // Two of the four steps give half the way, x 50. Four steps give x 100, the red colour
            // and one lap event.
            PlayerLoop.Step();
            PlayerLoop.Step();
            Assert.Equal(new Vector2(50, 0), image.rectTransform.anchoredPosition);
            PlayerLoop.Step();
            PlayerLoop.Step();
            Assert.Equal((new Vector2(100, 0), new Color(1, 0, 0)), (image.rectTransform.anchoredPosition, image.color));
            Assert.Equal(new[] { "lap" }, events.Heard);
            // Steps 5 and 6 run key 1's hold and the jump. With laps at 1, play goes back to key
            // 0, which writes (0, 0) again and keeps the clip playing.
            PlayerLoop.Step();
            PlayerLoop.Step();
            Assert.True(clip.IsPlaying);
            Assert.Equal(Vector2.zero, image.rectTransform.anchoredPosition);

            // The "name value" parameter sets laps to 0. The next pass raises lap once more and
            // then does not jump, and six steps are enough for the clip to end.
            table.SetValueByParam("laps 0");
            for (int i = 0; i < 6; i++) PlayerLoop.Step();
            Assert.False(clip.IsPlaying);
            Assert.Equal(new[] { "lap", "lap" }, events.Heard);
            Assert.Equal(Vector2.zero, image.rectTransform.anchoredPosition);

            // Stopped and pushed again before the next step, the clip plays once, at its own pace.
            animation.Push("walk");
            PlayerLoop.Step();
            // Stop and Push between steps restart the clip: two steps later it is at 50, as after
            // the first push, not further along.
            animation.Stop("walk");
            animation.Push("walk");
            PlayerLoop.Step();
            PlayerLoop.Step();
            Assert.Equal(new Vector2(50, 0), image.rectTransform.anchoredPosition);
        }

        [Fact]
        public void LookRotationFacesTheWayAnEasedKeyFrameMoves()
        {
            var drag = UIScene.Begin();
            var image = UIScene.Add<Image>("Arrow", drag.transform, 50, 50);
            var animation = drag.gameObject.AddComponent<SimpleAnimation>();
            animation.Variables = drag.gameObject.AddComponent<SimpleAnimationVariableTable>();
            animation.Data = new[]
            {
                new SimpleAnimationClip
                {
                    Name = "fly",
                    Data = new[]
                    {
                        new SimpleAnimationData { Target = image, ValueToWrite = FieldMask.Position | FieldMask.Rotation, UseCurve = FieldMask.Position,
                            UseLookRotation = true, CurveFunctionType = BelteMex.Tween.TweenFunctionType.easeOutQuad, AnimateTime = 10 },
                        new SimpleAnimationData { Target = image, ValueToWrite = FieldMask.Position, Position = new Vector2(100, 0), AnimateTime = 1 },
                    }
                }
            };
            UIScene.Wake(drag);

            // The eased key frame heads from (0, 0) to (100, 0) along +x, so after three steps,
            // facing the way of travel is the identity rotation. The easing changes the speed, not
            // the direction.
            animation.Push("fly");
            for (int i = 0; i < 3; i++) PlayerLoop.Step();
            Assert.Equal(Quaternion.identity, image.rectTransform.localRotation);
        }
    }
}
