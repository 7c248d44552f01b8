/*
 * Links one axis label to its grid line, base value and axis; rectTransform is cached in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelteMex.Coordinate
{
	public class CoordinateText : MonoBehaviour 
	{
		public LineRenderer GridLine;
		public Text TextData;

		public float BaseValue;
		public CoordinateTextType Type;

		public RectTransform rectTransform
		{
			get;
			private set;
		}

		void Awake()
		{
			rectTransform = GetComponent<RectTransform> ();
		}

		void Start () 
		{

		}
	}
}
