// PopupPanel: it starts in its ShowOnStart state, and each toggle slides its panel and recolours its button.
using DalroRo.Standard;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class PopupPanelTests
    {
        [Fact]
        public void ToggleSlidesThePanelAndRecoloursTheButton()
        {
            var drag = UIScene.Begin();
            var popup = drag.gameObject.AddComponent<PopupPanel>();
            popup.ButtonImage = UIScene.Add<Image>("Button", drag.transform, 50, 50);
            popup.PanelImage = UIScene.Add<Image>("Panel", drag.transform, 300, 300);
            (popup.ShowPos, popup.HidePos) = (UIScene.Rect("Show", drag.transform, 1, 1, 0, 0), UIScene.Rect("Hide", drag.transform, 1, 1, 0, -800));
            (popup.ButtonShowColor, popup.ButtonHideColor) = (new Color(0, 1, 0), new Color(1, 0, 0));
            UIScene.Wake(drag);
            // After waking the panel starts shown: at the origin, in the show colour, with the
            // button image off.
            Assert.Equal((Vector2.zero, new Color(0, 1, 0), false), (popup.PanelImage.rectTransform.anchoredPosition, popup.ButtonImage.color, popup.ButtonImage.enabled));

            // UIStatus toggles the state; at 0.25 s the panel is between the two points, and by
            // 0.6 s it rests at -800 with the hide colour and the button on.
            popup.UIStatus();
            PlayerLoop.RunFor(0.25f);
            Assert.InRange(popup.PanelImage.rectTransform.anchoredPosition.y, -790f, -10f);
            PlayerLoop.RunFor(0.35f);
            Assert.Equal((new Vector2(0, -800), new Color(1, 0, 0), true), (popup.PanelImage.rectTransform.anchoredPosition, popup.ButtonImage.color, popup.ButtonImage.enabled));
        }
    }
}
