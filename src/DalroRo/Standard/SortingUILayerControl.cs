using BelteMex.UnityUI;
using UnityEngine;
using UnityEngine.UI;

namespace DalroRo.Standard
{
	/// <summary>
	/// Holds one layer group for SortingUILayerManager: a top layer plus the slider layers that
	/// must sit half a step above it.
	/// </summary>
	public class SortingUILayerControl : MonoBehaviour
	{
		public UILayer TopUI;
		public UILayer[] SliderUI;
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
