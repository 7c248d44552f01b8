/*
 * A dockable UI item that can copy itself, exposing its RectTransform and UIDragElement to Lua.
 */
using UnityEngine;
using BelteMex.UnityUI;
using SLua;

namespace BelteMex.Operation
{
	[CustomLuaClass(Inclusive = true)]
	[RequireComponent( typeof( UIDragElement ) )]
	public class UIDockItem : DockItemBase
	{
		[DoToLua]
		public RectTransform rectTransform { get; private set; }
		[DoToLua]
		public UIDragElement dragElement { get; private set; }
		
		[DoToLua]
		public UIDragElement Clone( UIDragElement el , Vector2 offset )
		{
			// A clone returns the element unchanged, so only originals spawn copies.
			if( IsClone == true )
			{
				return el;
			}
			else
			{
				var original = el.transform;
				var clone = Instantiate( el.gameObject );
				var dock = clone.GetComponent<UIDockItem>();
				var trans = dock.transform;

				// The copy first takes the original's parent and local pose, then moves under
				// CloneParent if one is set. That move keeps its world pose.
				trans.parent = original.parent;
				trans.localPosition = original.localPosition;
				trans.localRotation = original.localRotation;
				trans.localScale = original.localScale;

				if( CloneParent != null )
					trans.parent = CloneParent;
				dock.IsClone = true;

				// 克隆後給予事件達接設定 target
				dock.OnInstantiate.Invoke( el.gameObject , clone );

				// The copy's drag element is returned rather than el.
				return dock.dragElement;
			}
		}

		protected override void Awake ()
		{
			base.Awake();
			rectTransform = GetComponent<RectTransform>();
			dragElement = GetComponent<UIDragElement>();
			graphic = GetComponent<UnityEngine.UI.Graphic>();
		}
	}
}
