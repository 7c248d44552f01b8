/*
 * Shows one group of hint objects at a time and hides the rest, stepping through HintOrderList in
 * order. ShowHint acts only for the index it expects next and then moves on by one, while Reset
 * can jump to any index. ExeType sets whether groups are switched off before or after the chosen
 * one is switched on, which matters for an object that belongs to several groups.
 */
using UnityEngine;
using SLua;

namespace BelteMex.Operation
{
	[CustomLuaClass]
	public class HintOrder : MonoBehaviour 
	{
		public enum ExcuteType
		{
			Mixed = 0,
			PriorityShow = 1,
			PriorityHide = 2,
		}

		[CustomLuaClass]
		[System.Serializable]
		public class HintGroup
		{
			public GameObject[] Hints;
		}

		public HintGroup[] HintOrderList;
		public ExcuteType ExeType;

		/// <summary>
		/// This is the group shown last: -1 before any hint was shown, and 0 after ShowHint(0).
		/// </summary>
		public int IndexNow
		{
			get
			{
				return hintIndex - 1;
			}
		}

		private int hintIndex = 0;

		public bool StartFirstHint = true;

		private void showHand( GameObject[] gos , bool value)
		{
			foreach( GameObject go in gos )
			{
				go.SetActive( value );
			}
		}

		public void Reset( int index )
		{
			hintIndex = index;
			ShowHint( index );
		}

		/// <summary>
		/// Any other index is ignored. An index past the end of the list hides every group but
		/// still advances the expected index.
		/// </summary>
		public void ShowHint( int index )
		{
			if( hintIndex != index )
				return ;

			if( ExeType == ExcuteType.Mixed )
			{
				for( int i = 0 ; i < HintOrderList.Length ; ++i )
				{
					if( i == index )
					{
						showHand( HintOrderList[i].Hints , true );
					}
					else
					{
						showHand( HintOrderList[i].Hints , false );
					}
				}
			}
			else if( ExeType == ExcuteType.PriorityShow )
			{
				// Every other group is hidden first and the chosen one is shown last, so an object
				// shared between groups ends up active.
				for( int i = 0 ; i < HintOrderList.Length ; ++i )
				{
					if( i != index )
					{
						showHand( HintOrderList[i].Hints , false );
					}
				}

				for( int i = 0 ; i < HintOrderList.Length ; ++i )
				{
					if( i == index )
					{
						showHand( HintOrderList[i].Hints , true );
					}
				}

			}
			else
			{
				// The chosen group is shown first and every other group is hidden after, so an
				// object shared between groups ends up inactive.
				for( int i = 0 ; i < HintOrderList.Length ; ++i )
				{
					if( i == index )
					{
						showHand( HintOrderList[i].Hints , true );
					}
				}
				for( int i = 0 ; i < HintOrderList.Length ; ++i )
				{
					if( i != index )
					{
						showHand( HintOrderList[i].Hints , false );
					}
				}
			}
			hintIndex++;
		}

		void Start () 
		{
			if( StartFirstHint )
				ShowHint( 0 );
		}
	}

}
