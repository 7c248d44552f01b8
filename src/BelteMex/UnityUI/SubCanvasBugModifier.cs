/*
 * Modify moves each target one unit right and straight back, which reassigns its anchored position
 * twice but leaves it unchanged.
 */
using UnityEngine;


namespace BelteMex.UnityUI
{
    public class SubCanvasBugModifier : MonoBehaviour
    {

		public RectTransform[] Targets;

        public void Modify()
        {
			foreach (var target in Targets)
			{
				target.anchoredPosition += new Vector2(1, 0);
				target.anchoredPosition -= new Vector2(1, 0);
			}
        } 
    }

}
