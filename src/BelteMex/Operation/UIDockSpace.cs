/*
 * A dock area whose range is its 2D collider.
 */
using UnityEngine;
using BelteMex.UnityUI;
using SLua;

namespace BelteMex.Operation
{
	[CustomLuaClass(Inclusive=true)]
	[RequireComponent(typeof(Collider2D))]
	public class UIDockSpace : DockSpaceBase
	{
		[DoToLua]
		public Collider2D Collider { get; private set; }

		[DoToLua]
		public override bool OnCheckRange(Transform obj)
		{
			// The world position is tested as a 2D point, so z is dropped.
			return Collider.OverlapPoint( obj.position );
		}

		protected override void Awake ()
		{
			base.Awake ();
			Collider = GetComponent<Collider2D>();
		}

	}

}
