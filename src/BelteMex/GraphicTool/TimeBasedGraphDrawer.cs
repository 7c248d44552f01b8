/*
 * Keeps a fixed-size ring buffer of y samples and draws them as a LineRenderer polyline, with the
 * newest sample at x = 0 and older ones further right, spaced Scale.x apart.
 */
using UnityEngine;

namespace BelteMex.GraphicTool{
	[SLua.CustomLuaClass]
	public class TimeBasedGraphDrawer : MonoBehaviour {
		public Vector2 Scale = new Vector2(1,1);
		public LineRenderer Curve;
		public int PointCount;
	
		float[] mYPos;
		int mOffset;

		public void ClearData(){
			for (int i = 0; i < mYPos.Length; i++)
				mYPos [i] = 0;
		}
		void UpdateRecordLine( int offset , float xScale )
		{
			for ( int i = 0 ; i < mYPos.Length ; i ++ )
			{
				Curve.SetPosition( i , new Vector3( i * xScale ,
					mYPos[ (i + offset ) % mYPos.Length ]
					, 0 ) );
			}
		}
		
		public void UpdateLine () {
			UpdateRecordLine((mOffset+1) % mYPos.Length,Scale.x);
		}
		
		public void AddY(float []y)
		{
			for(int i=0;i< y.Length;i++){
				mYPos[mOffset] = y[i]*Scale.y;
				// The write index moves backwards, so UpdateLine, which reads from mOffset + 1,
				// starts at the latest sample. Values are scaled by Scale.y when stored, not when
				// drawn.
				mOffset = (mOffset + mYPos.Length - 1) % mYPos.Length;
			}
		}
		/// <summary>
		/// A non-positive count keeps the current PointCount. Either way the buffer is reallocated
		/// and all stored samples are lost.
		/// </summary>
		public void SetPointCount(int c){
			if (c > 0)
				PointCount = c;
			this.mYPos = new float[PointCount];

			Curve.SetVertexCount (mYPos.Length);

			mOffset = mOffset % mYPos.Length;
		}

		void Awake () {
			this.mYPos = new float[PointCount];

			Curve.SetVertexCount (mYPos.Length);
			UpdateLine ();
		}
	}
}
