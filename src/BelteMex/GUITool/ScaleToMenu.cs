/*
 * Scales ScaleTarget uniformly so that it fills the StartResolution width left over beside Menu.
 * Menu's width is first adjusted by the current camera aspect relative to the start aspect.
 */
using UnityEngine;

namespace BelteMex.GUITool
{
    public class ScaleToMenu : MonoBehaviour
    {
        public RectTransform Menu;
        public RectTransform ScaleTarget;
        public ScaleWithCanvas ScaleEffect;

        public void OnChangeScreenSize()
        {
            var res = ScaleEffect.ViewCamera;
            float w = Menu.sizeDelta.x * (res.pixelHeight) / (res.pixelWidth) / (ScaleEffect.StartResolution.y / ScaleEffect.StartResolution.x);
            float s = (ScaleEffect.StartResolution.x - w) / ScaleTarget.sizeDelta.x;
            ScaleTarget.localScale = new Vector3(s, s, 1f);
        }
    }
}
