/*
 * Draws a Bezier curve through a LineRenderer, using the anchored positions of the control-point
 * RectTransforms. CreateCurve snapshots the points, builds binomial coefficients for their degree,
 * and samples the Bernstein form at stepped t values.
 */
using UnityEngine;

namespace BelteMex.GraphicTool {
	[ExecuteInEditMode]
	public class BezierCurve : MonoBehaviour {
		public LineRenderer Line;

		public float T_Start;
		public float T_Scale = 1;
		public float T_End = 1;
		public float T_Step = 0.02f;

		public RectTransform[] ControlPoints;

		public bool UpdateInEditor = true;
		Vector2[] BezierControlPoints;
		float[] BezierFormulaConstants;

		void swap_array( ref float[] a , ref float[] b )
		{
			var temp = a;
			a = b;
			b = temp;
		}

		/// <summary>
		/// Builds row n of Pascal's triangle by summing adjacent entries of the previous row and
		/// swapping the two buffers. For n = 3 the rows go [1,1], [1,2,1], [1,3,3,1].
		/// </summary>
		float[] CreateBezierFormulaConstants( int n )
		{
			float[] last = new float[n + 1];
			float[] current = new float[n + 1];
			last[0] = 1;
			last[1] = 1;
			current[0] = 1;

			for ( int i = 1 ; i < n  ; i ++  )
			{
				int deg = i + 1;
				current[ deg ] = 1;
				for ( int k = 1 ; k < deg ; k++ )
				{
					current[ k ] = last[ k - 1 ] + last[ k ];
				}

				swap_array( ref last , ref current );
			}

			return last;
		}

		Vector2 T_Func( float _t )
		{
			int d = BezierControlPoints.Length - 1;
			float[] t = new float[ d + 1 ];
			float[] ct = new float[ d + 1 ];

			float ct_1 = 1 - _t;
			t[ 0 ] = 1;
			ct[ 0 ] = 1;
			for ( int i = 1 ; i <= d ; i ++ )
			{
				t[ i ] = t[ i - 1 ] * _t;
				ct[ i ] = ct[ i - 1 ] * ct_1;
			}

			Vector2 val = new Vector2( 0 , 0 );
			for (int i = 0; i <= d ; i++) {
				// Each term is C(d,i)·(1−t)^(d−i)·t^i·P_i, using the powers computed above.
				val += BezierFormulaConstants[i] * ct[d-i] * t[i] * BezierControlPoints[i];
			}
			return val;
		}

		public void CreateCurve()
		{
			if ( ControlPoints.Length < 3 ) return ;

			System.Collections.Generic.List< Vector2 > line = new System.Collections.Generic.List< Vector2 >();

			BezierFormulaConstants = CreateBezierFormulaConstants( ControlPoints.Length - 1 );
			
			BezierControlPoints = new Vector2[ ControlPoints.Length ];
			for ( int i = 0 ; i < ControlPoints.Length ; i ++ )
			{
				if ( ControlPoints[ i ] == null ) return;
				BezierControlPoints[ i ] = ControlPoints[ i ].anchoredPosition;
			}

			// t runs from T_Start to just below T_End in T_Step increments and is multiplied by
			// T_Scale before evaluation. The extra sample at T_End keeps the end point even when
			// the step does not divide the range.
			for ( float t = T_Start ; t < T_End ; t += T_Step )
			{
				line.Add(T_Func( t * T_Scale ));
			}

			// last line
			line.Add( T_Func( T_End * T_Scale ) );

			Line.SetVertexCount( line.Count );
			for ( int i = 0 ; i < line.Count ; i ++ )
			{
				Line.SetPosition( i , new Vector3(line[i].x , line[i].y , 0 ) );
			}
		}

		// Use this for initialization
		void Start () {
		
		}
	}
}
