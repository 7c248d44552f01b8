/*
 * Extends UIDragObject with drag settings exposed through ObjectField attributes and four events:
 * drag start, drag, drag end and check. Awake turns the serialized DelegateInformation arrays into
 * subscribers of those events, and the DoOn methods raise them. MyOnDestroy takes a destroyed
 * UIDragObject and clears a DockPanel's reference to it.
 */
using UnityEngine;
using BelteMex;
using BelteMex.UnityUI;
using BelteMex.ProgramTool;

namespace DalroRo.Standard
{
	[SLua.CustomLuaClass]
	public class ObjectInfo : UIDragObject 
	{
		#region variables
		[SLua.CustomLuaClass]
		public enum DestroyStyle{
			None,
			AlphaColor = 3,
			Scale,
		}
		[ObjectField("Do Back" )]
		public bool DoBack = true;
		[ObjectField("Area" )]
		public GameObject[] Area;
		[ObjectField("Is Area As Parent")]
		public bool IsAreaAsParent = true;
		[ObjectField("ReplaceObject" )]
		public GameObject ReplaceObject;
		[ObjectField("Dock After Mouse Up")]
		public bool DockAfterMouseUp = true; // 增设一个放下后吸附功能的接口
		[ObjectField("Destroy Style", "Destroy_Style_State", 1)]
		public DestroyStyle DestroyObjStyle = DestroyStyle.AlphaColor;
		[ObjectField("Animation Time", "Back_Time_State", 1)]
		public float BackTime = 0.5f;
		[ObjectField("ID")]
		public string ID = string.Empty;
		[ObjectField("Delete After Mouse Up")]
		public bool DeleteAfterMouseUp = false;

		[SLua.DoNotToLua]
		public DelegateInformation[] OnDragStartInfo;
		[SLua.DoNotToLua]
		public DelegateInformation[] OnDragInfo;
		[SLua.DoNotToLua]
		public DelegateInformation[] OnDragEndInfo;
		[SLua.DoNotToLua]
		public DelegateInformation[] OnCheckInfo;

		public Component Data; // 备用Component存储

		public GameObject DockedArea = null; // 记录时候放下在已经吸附的区域
		public bool IsLocked  = false; // 锁定状态
		#endregion

		#region Methods
		[SLua.DoNotToLua] // 事件：开始拖动
		public event System.Action<ObjectInfo> OnDragStart; //开始拖动
		[SLua.DoNotToLua]
		public event System.Action<ObjectInfo> OnDrag; // 拖动
		[SLua.DoNotToLua]
		public event System.Action<ObjectInfo, bool, DockPanel> OnDragEnd; // 结束
		[SLua.DoNotToLua]
		public event System.Func<ObjectInfo, bool> OnCheck;

		[SLua.DoNotToLua]
		public void DoOnDragStart() { // 执行开始拖动
			if (this.OnDragStart != null) {
				this.OnDragStart (this); 
			}
		}
		[SLua.DoNotToLua]
		public void DoOnDrag() { // 执行正在拖动
			if (this.OnDrag != null) {
				this.OnDrag (this);
			}
		}
		[SLua.DoNotToLua]
		public void DoOnDragEnd(bool docked, DockPanel dockPanel) { // 执行结束
			if (this.OnDragEnd != null) {
				this.OnDragEnd (this, docked, dockPanel);
			}
		}
		/// <summary>
		/// With no subscriber the check passes. With several, the multicast call returns only the
		/// last subscriber's result.
		/// </summary>
		[SLua.DoNotToLua]
		public bool DoOnCheck() {
			if (this.OnCheck != null) {
				return this.OnCheck (this);
			} else {
				return true;
			}
		}
		#endregion

		#region override
		[SLua.DoNotToLua]
		public override void Awake () {
			base.Awake ();
			foreach (var _di in this.OnDragStartInfo) {
				this.OnDragStart += _di.DelegateMethod<System.Action<ObjectInfo>> ();
			}
			foreach (var _di in this.OnDragInfo) {
				this.OnDrag += _di.DelegateMethod<System.Action<ObjectInfo>> ();
			}
			foreach (var _di in this.OnDragEndInfo) {
				this.OnDragEnd += _di.DelegateMethod<System.Action<ObjectInfo, bool, DockPanel>> ();
			}
			foreach (var _di in this.OnCheckInfo) {
				this.OnCheck += _di.DelegateMethod<System.Func<ObjectInfo, bool>> ();
			}
		}
		[SLua.DoNotToLua]
		public override void Start () {
			base.Start ();
			if (ReplaceObject == null) {
				if (Dragable)
					ReplaceObject = gameObject;
			}
		}
		[SLua.DoNotToLua]
		public override void Update() {
			base.Update ();
		}

		[SLua.DoNotToLua] // 来自UIDragObject中在对象被销毁时候要通知外部的delegate, 用于清除不正确的指向
		public void MyOnDestroy(UIDragObject toDelete) {
			var _do = toDelete as ObjectInfo;
			// 只要时ObjectInfo，则在其销毁时候得检查是否在区域放置
			if (_do != null) {
				if (_do.DockedArea == null)
					return;
				// 有没有挂载DockPanel?
				var dockPanel = _do.DockedArea.GetComponent<DockPanel>();
				if (dockPanel == null)
					return;
				if (dockPanel.DockedObject == toDelete.gameObject) {
					dockPanel.DockedObject = null;
				}
			}
		}
		#endregion
	}
}
