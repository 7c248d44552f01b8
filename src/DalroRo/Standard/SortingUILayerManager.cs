/*
 * Brings an object to the top of its siblings, then recomputes UILayer depths for each registered
 * layer group from that group's sibling index.
 */
using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.UI;

namespace DalroRo.Standard
{
	public class SortingUILayerManager : MonoBehaviour
	{
		public SortingUILayerControl[] UILayerData;
		public void SetUIToTop(ObjectInfo obj)
		{
			RectTransform rt = obj.GetComponent<RectTransform>();
			// In Unity UI the last sibling is drawn over the others.
			rt.SetSiblingIndex(rt.parent.childCount - 1);

			foreach (SortingUILayerControl layerGroup in UILayerData)
			{
				int index = layerGroup.transform.GetSiblingIndex();

				layerGroup.TopUI.Depth = index;

				foreach (UILayer slider in layerGroup.SliderUI)
				{
					// Slider layers get the group's index plus 0.5, placing them between this
					// group's depth and the next integer; index 3 gives 3.5.
					slider.Depth = index + 0.5f;
				}
			}



		}
		// Use this for initialization
		private void Start()
		{

		}

		// Update is called once per frame
		private void Update()
		{

		}
	}
}
