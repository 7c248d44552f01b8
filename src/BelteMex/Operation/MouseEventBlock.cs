/*
 * Turns off the drag system, the UI drags and the listed objects while any ButtonSwitch is on, and
 * turns them back on once none are.
 */
using UnityEngine;
using BelteMex.UnityUI;
using SLua;

namespace BelteMex.Operation
{
	[CustomLuaClass]
	public class MouseEventBlock : MonoBehaviour
	{
		public ButtonSwitch[] Buttons;
		public MouseEventSystem DragSystem;
		public UIDrag[] UIDragSystems;
		public ActiveDeactiveOperation[] Objects;
		public bool LastOn;

		public void OnSwitch()
		{
			bool on = false;
			foreach( var bs in Buttons )
			{
				if( bs.On == true )
				{
					on = true;
				}
			}

			// This acts only when the combined state differs from LastOn, so each Deactive is
			// matched by exactly one Active. The drag system depends on that, because it counts
			// those calls.
			if( on && !LastOn )
			{
				DragSystem.Deactive();
				for( int i = 0 ; i < UIDragSystems.Length; ++i )
					UIDragSystems[i].Deactive();
				for( int i = 0 ; i < Objects.Length; ++i )
					Objects[i].Deactive();
			}
			else if( !on && LastOn )
			{
				DragSystem.Active();
				for( int i = 0 ; i < UIDragSystems.Length; ++i )
					UIDragSystems[i].Active();
				for( int i = 0 ; i < Objects.Length; ++i )
					Objects[i].Active();
			}

			LastOn = on;
		}
	}

}
