using UnityEngine;


namespace BelteMex.UnityUI
{
    public class SubCanvasBugModifier : MonoBehaviour
    {

		public RectTransform[] Targets;

        public void Modify()
        {
			// Nudging each target by one unit and back leaves its position unchanged while still
			// marking the layout as changed.
			foreach (var tmp in Targets)
			{
				tmp.anchoredPosition += new Vector2(1, 0);
				tmp.anchoredPosition -= new Vector2(1, 0);
			}
        } 
    }

}
