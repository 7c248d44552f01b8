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
		
		/// <summary>
		/// Only the original clones; a clone returns el unchanged so dragging a copy moves the copy
		/// itself.
		/// </summary>
		[DoToLua]
		public UIDragElement Clone( UIDragElement el , Vector2 offset )
		{
			if( IsClone == true )
			{
				return el;
			}
			else
			{
				var prefTrans = el.transform;
				var objGrabed = Instantiate( el.gameObject );
				var dock = objGrabed.GetComponent<UIDockItem>();
				var trans = dock.transform;

				// Local values are copied under the original parent before any move to
				// CloneParent, so it keeps the same spot on screen.
				trans.parent = prefTrans.parent;
				trans.localPosition = prefTrans.localPosition;
				trans.localRotation = prefTrans.localRotation;
				trans.localScale = prefTrans.localScale;

				if( CloneParent != null )
					trans.parent = CloneParent;
				dock.IsClone = true;

				// 克隆後給予事件達接設定 target
				dock.OnInstantiate.Invoke( el.gameObject , objGrabed );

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
