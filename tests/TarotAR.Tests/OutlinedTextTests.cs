// OutlinedText: its body text copies the shadow text's text and settings on waking and on change, and its
// Text sets both.
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class OutlinedTextTests
    {
        [Fact]
        public void BodyFollowsTheShadow()
        {
            // The canvas root that the label and its two texts hang from.
            var drag = UIScene.Begin();
            var outlined = UIScene.Rect("Label", drag.transform, 300, 60).gameObject.AddComponent<OutlinedText>();
            outlined.Body = UIScene.Rect("Body", outlined.transform, 100, 20).gameObject.AddComponent<Text>();
            outlined.Shadow = UIScene.Rect("Shadow", outlined.transform, 300, 60).gameObject.AddComponent<Text>();
            (outlined.Shadow.text, outlined.Shadow.alignment, outlined.Shadow.lineSpacing) = ("Hello", TextAnchor.MiddleCenter, 1.5f);
            int awoken = 0;
            outlined.OnAwake.AddPersistentListener(() => awoken++);
            // One wake fires OnAwake once and copies the shadow's text, alignment, line spacing
            // and 300 x 60 size onto the body, replacing its 100 x 20.
            UIScene.Wake(drag);
            Assert.Equal(1, awoken);
            Assert.Equal(("Hello", TextAnchor.MiddleCenter, 1.5f, new Vector2(300, 60)),
                (outlined.Body.text, outlined.Body.alignment, outlined.Body.lineSpacing, outlined.Body.rectTransform.sizeDelta));

            // Text writes both texts at once.
            outlined.Text = "Bye";
            Assert.Equal(("Bye", "Bye"), (outlined.Body.text, outlined.Shadow.text));
            outlined.Shadow.supportRichText = false;
            // A settings change on the shadow reaches the body only when OnTextPropertyChanged is
            // called.
            outlined.OnTextPropertyChanged();
            Assert.False(outlined.Body.supportRichText);
        }
    }
}
