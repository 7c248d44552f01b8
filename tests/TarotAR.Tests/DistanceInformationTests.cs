// DistanceInformation: a distance places its two ends, arrows, body and label, and writes its length on
// its typeset text; a short one turns the arrows inward.
using BelteMex.GUITool;
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class DistanceInformationTests
    {
        [Fact]
        public void OffsetLaysOutTheMarkerAndItsLabel()
        {
            var drag = UIScene.Begin();
            var table = drag.gameObject.AddComponent<TypesettingTextImages>();
            // The table holds only the digits 0–9, each a 20×30 sprite, and TextEnd is empty, so
            // the label shows bare numbers.
            table.Chars = new TypesettingTextImages.CharInfo[10];
            for (int i = 0; i < 10; i++)
                table.Chars[i] = new TypesettingTextImages.CharInfo { CharID = i.ToString(), Normal = Sprite.Create(new Texture2D(20, 30), new UnityEngine.Rect(0, 0, 20, 30), Vector2.zero) };
            var marker = UIScene.Rect("Marker", drag.transform, 10, 10).gameObject.AddComponent<DistanceInformation>();
            // GetField without flags finds only public instance fields, so these six names have to
            // match public fields of DistanceInformation.
            foreach (var part in new[] { "From", "To", "ArrowFrom", "ArrowTo", "ArrowBody", "Info" })
                typeof(DistanceInformation).GetField(part).SetValue(marker, UIScene.Add<Image>(part, marker.transform, 10, 10).rectTransform);
            marker.InfoText = marker.Info.gameObject.AddComponent<TypesettingText>();
            marker.InfoText.Images = table;
            marker.InfoText.TextImages = new TypesettingText.CharImage[4];
            // Four character images are enough for numbers of up to four digits, such as "120".
            for (int i = 0; i < 4; i++)
                marker.InfoText.TextImages[i] = new TypesettingText.CharImage { Image = UIScene.Add<Image>("Char" + i, marker.Info, 20, 30) };
            (marker.SiwtchSize, marker.BudyDecreaseSize, marker.TextEnd, marker.StartValue) = (50, 20, "", 80);
            marker.GroupForSetColor = new Graphic[] { marker.ArrowBody.GetComponent<Image>() };
            marker.StartColor = new Color(0, 0, 1);
            UIScene.Wake(drag);
            Assert.Equal("80", marker.InfoText.Text);
            Assert.Equal(new Color(0, 0, 1), marker.ArrowBody.GetComponent<Image>().color);

            marker.Offset = -120.4f;
            Assert.Equal(-120.4f, marker.To.anchoredPosition.y);
            // Worked numbers for Offset -120.4: To is at -120.4. The body is 120.4 − 20
            // (BudyDecreaseSize) = 100.4 long and starts 10 below From, the label sits at half the
            // offset, -60.2, and the text is rounded to "120".
            Assert.Equal((100.4f, -10f), (marker.ArrowBody.sizeDelta.y, marker.ArrowBody.anchoredPosition.y));
            Assert.Equal(-60.2f, marker.Info.anchoredPosition.y, 3);
            Assert.Equal(180f, marker.ArrowTo.localEulerAngles.z, 3);
            Assert.Equal("120", marker.InfoText.Text);

            // At 30, under SiwtchSize 50, the body shrinks to 0. ArrowTo still reads 180 although
            // the offset now points up, so the arrows face inward.
            marker.Offset = 30;
            Assert.Equal((0f, 180f), (marker.ArrowBody.sizeDelta.y, marker.ArrowTo.localEulerAngles.z));
            Assert.Equal("30", marker.InfoText.Text);
        }
    }
}
