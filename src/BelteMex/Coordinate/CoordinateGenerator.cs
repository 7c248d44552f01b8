/*
 * Builds and maintains a labeled coordinate grid inside Place. GenerateCoordinate clears Place,
 * then creates one X and one Y label from TextSource for each value from StartPosition to
 * EndPosition in Step increments, each paired with a cloned grid line from LineSource. SetText
 * places every label and line from the zoom and pan of the ScaleDragView, picks a power-of-ten
 * grid spacing for the current zoom, and draws every ThickGridLineModValue-th line thick. Labels
 * only follow the view when OnChangeScale reruns SetText on them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelteMex.Coordinate
{
	public class CoordinateGenerator : MonoBehaviour 
	{
		public RectTransform Place;
		public CoordinateText TextSource;
		public LineRenderer LineSource;

		public float Step = 1;
		public float StartPosition = -10;
		public float EndPosition = 10;
		
		public float TextScale = 1;
		public float ViewScale = 20;
		public Vector2 XAxisOffset = new Vector2();
		public Vector2 YAxisOffset = new Vector2();
		public bool CostTextWidth;
		
		public ScaleDragView ScaleSystme;
		public RectTransform[] FixedSizeObjects;
		/// <summary>
		/// Value shown per grid step at scale 1; SetText divides it by the power-of-ten zoom
		/// factor.
		/// </summary>
		public double ValueScale = 10;

		public bool ShowGridLine = true;
		public float ThickGridLineWidth = 0.06f;
		public float ThinGridLineWidth = 0.03f;
		public double ThickGridLineModValue = 5;
		public Color ThickGridLineColor = new Color32 (160, 163, 166, 255);
		public Color ThinGridLineColor = new Color32 (200, 203, 206, 255);
		public int ThickGridLineSortingOrder = -9;
		public int ThinGridLineSortingOrder = -10;
		
		void Start () 
		{
			GenerateCoordinate ();
		}

		public void OnChangeScale()
		{
			CoordinateText[] cts = Place.GetComponentsInChildren<CoordinateText> ();
			foreach (CoordinateText ct in cts) 
			{
				SetText(ct,false);
			}

			foreach(RectTransform fixedSizeObject in FixedSizeObjects)
			{
				// Counter-scales these objects against the view zoom, e.g. Scale 4 gives a local
				// scale of 0.25.
				fixedSizeObject.localScale = new Vector3(1/ScaleSystme.Scale, 1/ScaleSystme.Scale, 1);
			}
		}

		public void SwitchShowGridLine()
		{
			ShowGridLine = !ShowGridLine;
			CoordinateText[] cts = Place.GetComponentsInChildren<CoordinateText> ();
			foreach (CoordinateText ct in cts) 
			{
				ct.GridLine.enabled = ShowGridLine;
			}
		}

		private void SetText(CoordinateText text, bool onStart)
		{
			float scale = ScaleSystme.Scale;
			Vector2 content = ScaleSystme.Drag.anchoredPosition / scale;
			// Zoom is snapped to a power of ten, e.g. scale 30 gives log10 of about 1.48, rounded
			// to 1, so powScale is 10 and grid spacing is ViewScale / 10.
			double pow = System.Math.Round (System.Math.Log10 (scale));
			double powScale = System.Math.Pow (10, pow);
			float gridScale = 1/(float)powScale;
			// preGrid counts whole grid steps of pan, negated, e.g. ViewScale 20, scale 1 and an x
			// pan of 65 give 65 / 20 = 3.25, rounded to 3, so preGrid.x is -3 and subGrid.x is -60
			// local units.
			Vector2 preGrid = -new Vector3 (Mathf.Round ((content.x) / (ViewScale * gridScale)), Mathf.Round ((content.y) / (ViewScale * gridScale)));
			Vector2 subGrid = preGrid * (ViewScale * gridScale);
			Vector2 pos;

			float shiftGrid;
			switch (text.Type) 
			{
			case CoordinateTextType.X:
				shiftGrid = preGrid.x;
				break;
			case CoordinateTextType.Y:
				shiftGrid = preGrid.y;
				break;
			default:
				shiftGrid = 0;
				break;
			}	
			// The label value follows the shift, e.g. BaseValue 2 shifted by -3 steps shows value
			// -1.
			double value = text.BaseValue + shiftGrid;

			// With ThickGridLineModValue 5, values such as -5, 0 and 5 get thick lines.
			if (value % ThickGridLineModValue == 0) 
			{
				text.GridLine.SetWidth (ThickGridLineWidth, ThickGridLineWidth);
				text.GridLine.material.SetColor ("_Color", ThickGridLineColor);
				text.GridLine.sortingOrder = ThickGridLineSortingOrder;
			} 
			else
			{
				text.GridLine.SetWidth (ThinGridLineWidth, ThinGridLineWidth);
				text.GridLine.material.SetColor ("_Color", ThinGridLineColor);
				text.GridLine.sortingOrder = ThinGridLineSortingOrder;
			}

			// Label text is value * ValueScale / powScale, e.g. value 3 with ValueScale 10 shows 3
			// at powScale 10 and 0.3 at powScale 100. G15 keeps at most 15 significant digits,
			// which drops tails such as 0.30000000000000004.
			double ValuePerUnit = ValueScale / powScale;
			text.TextData.text = (value* ValuePerUnit).ToString("G15");
			// The zero X label is blanked, so only the Y axis prints 0 at the origin.
			if (value == 0 && text.Type == CoordinateTextType.X) 
			{
				text.TextData.text = string.Empty;
			}

			Vector2 endPos;
			switch (text.Type) 
			{
			case CoordinateTextType.X:
				// Offsets and line half-lengths are divided by scale, like the TextScale / scale
				// label scale below; X lines run 1000 / scale above and below their column.
				pos = new Vector2 (text.BaseValue * ViewScale * gridScale + XAxisOffset.x / scale + subGrid.x, 0 +  XAxisOffset.y / scale);
				endPos = new Vector2 (text.BaseValue * ViewScale * gridScale + subGrid.x, subGrid.y);
				text.GridLine.SetPosition(0, new Vector3(endPos.x, endPos.y + 1000 / scale, 0));
				text.GridLine.SetPosition(1, new Vector3(endPos.x, endPos.y - 1000 / scale, 0));
				break;
			case CoordinateTextType.Y:
				// With CostTextWidth, half the scaled text width is subtracted so Y labels end at
				// their offset point.
				pos = new Vector2 (0 + (YAxisOffset.x 
				                        - (CostTextWidth?text.TextData.rectTransform.sizeDelta.x * TextScale/2:0))/ scale, 
				                   text.BaseValue * ViewScale * gridScale + YAxisOffset.y / scale + subGrid.y);
				endPos = new Vector2 (subGrid.x, text.BaseValue * ViewScale * gridScale + subGrid.y);
				text.GridLine.SetPosition(0, new Vector3(endPos.x + 2000/ scale, endPos.y, 0));
				text.GridLine.SetPosition(1, new Vector3(endPos.x - 2000/ scale, endPos.y, 0));
				break;
			default:
				pos = new Vector2 ();
				break;
			}
			text.transform.localPosition = new Vector3 (pos.x, pos.y, 0);
			text.transform.localScale = new Vector3 (TextScale/scale, TextScale/scale, 1);
		}

		private void CreateText(float t, CoordinateTextType type)
		{
			// Both clones are activated, so TextSource and LineSource can stay inactive as
			// templates.
			GameObject labelObject = Instantiate(TextSource.gameObject);
			GameObject lineObject = Instantiate(LineSource.gameObject);
			labelObject.SetActive (true);
			lineObject.SetActive (true);
			CoordinateText label = labelObject.GetComponent<CoordinateText> ();
			label.transform.parent = Place;
			lineObject.transform.parent = Place;
			lineObject.transform.localPosition = new Vector3(0, 0, 50);
			lineObject.transform.localScale = new Vector3(1, 1, 1);
			
			label.BaseValue = t;
			label.Type = type;
			label.GridLine = lineObject.GetComponent<LineRenderer>();
			SetText (label, true);
		}

		public void GenerateCoordinate()
		{
			//Clear
			for (int i = Place.childCount - 1; i >= 0; i--) 
			{
				Destroy (Place.GetChild (i).gameObject);
			}
			
			float t = StartPosition;
			// With Step 1 from -10 to 10 this makes 21 labels per axis, each with its own grid
			// line.
			while(t<=EndPosition)
			{	
				CreateText(t, CoordinateTextType.X);
				t += Step;
			}
			
			t = StartPosition;
			while(t<=EndPosition)
			{
				CreateText(t, CoordinateTextType.Y);
				t += Step;
			}

			foreach(RectTransform fixedSizeObject in FixedSizeObjects)
			{
				fixedSizeObject.localScale = new Vector3(1/ScaleSystme.Scale, 1/ScaleSystme.Scale, 1);
			}
		}
	}
}
