/*
 * Runs one step of a pipeline in one of several styles: play an animation clip, wait for a signal,
 * or let an object be dragged onto a dock space, either in 3D by mouse or in 2D UI. The Lua style
 * only fires the Actions events here. Awake caches the components the chosen Type needs,
 * OnEnterStep arms the step, and OnLeaveStep or OnInterruptStep disarms it. A signal wait is a
 * coroutine that polls SignalFlag each frame; SendSignal clears the flag, and the coroutine then
 * calls Manager.Next with the pipeline's name.
 */
using System.Collections;
using SLua;
using UnityEngine;
using UnityEngine.Events;

using BelteMex.Operation;
using BelteMex;
using BelteMex.UnityUI;
using BelteMex.PropertyDrawerLib;

namespace BelteMex.StepAnimation {

	[CustomLuaClass(Inclusive = true)]
	public class SubStep : MonoBehaviour {

		[CustomLuaClass]
		public enum StepType {
			Animation,
			Lua,
			DragAndDrop,
			Signal,
			DragAndDrop2D,
		}

		/// <summary>
		/// Read in Awake to decide which components to cache, so changing it afterwards leaves the
		/// new style's references unset.
		/// </summary>
		[DoToLua]
		public StepType Type;

		[DoToLua]
		public StepManager Manager;
		[DoToLua]
		public StepPipeline Pipeline;

		[System.Serializable]
		public class StepActions {
			public UnityEngine.Events.UnityEvent OnEnter;
			public UnityEngine.Events.UnityEvent OnInterrupt;
			public UnityEngine.Events.UnityEvent OnLeave;
		}
		public StepActions Actions;
		[ShowIfCondition("editor_StepType_Animation")]
		public Animation AnimationObject;
		[ShowIfCondition("editor_StepType_Animation", Width = .75f, ButtonMethod = "editor_AnimationClipGetName", ButtonName = "Get Name", ButtonLeft = 0.05f, ButtonWidth = 0.2f)]
		public string AnimationClip;
		private AnimationEffect m_AnimationEffect;

		/// <summary>
		/// Slot in DockItemBase.DockTargets that OnEnterStep fills with TargetSpace and
		/// OnInterruptStep clears.
		/// </summary>
		[ShowIfCondition("editor_StepType_DragAndDrop")]
		public int DockSpaceIndex;
		[ShowIfCondition("editor_StepType_DragAndDrop")]
		public DockSpaceBase TargetSpace;
		[ShowIfCondition("editor_StepType_DragAndDrop")]
		public GameObject DragObject;
		/// <summary>
		/// When set, TargetSpace.Data also points at this step, not just the dragged item's Data.
		/// </summary>
		[ShowIfCondition("editor_StepType_DragAndDrop")]
		public bool RouteBySpace;
		private MouseEventObject m_MouseEventObject;
		private UIDragElement m_UIDragElement;
		private DockItemBase m_DockItemBase;

		[ShowIfCondition("editor_StepType_Signal")]
		public UnityEngine.Events.UnityEvent OnStartWaitSignal;
		[ShowIfCondition("editor_StepType_Signal")]
		public UnityEngine.Events.UnityEvent OnEndWaitSignal;

		[ShowIfCondition("editor_StepType_Signal")]
		public bool SignalFlag;
		[ShowIfCondition("editor_StepType_Signal")]
		public GameObject Hint;
		private WorldToScreen wts;

		/// <summary>
		/// Handle kept so that interrupt and reset can stop the wait; it is null when no wait is
		/// running.
		/// </summary>
		private IEnumerator co_OnWaitSignal;

		private void Awake() {
			switch(Type) {
			case StepType.Animation:
				m_AnimationEffect = AnimationObject.GetComponent<AnimationEffect>();
				break;
			case StepType.DragAndDrop:
				m_MouseEventObject = DragObject.GetComponent<MouseEventObject>();
				m_DockItemBase = DragObject.GetComponent<DockItemBase>();
				break;
			case StepType.DragAndDrop2D:
				m_UIDragElement = DragObject.GetComponent<UIDragElement>();
				m_DockItemBase = DragObject.GetComponent<DockItemBase>();
				break;
			case StepType.Signal:
				if(Hint != null) {
					wts = Hint.GetComponent<WorldToScreen>();
					Hint.SetActive(false);
				}
				break;
			}
		}

		public void OnEnterStep() {
			Actions.OnEnter.Invoke();
			switch(Type) {
			case StepType.Animation:
				m_AnimationEffect.CurrentStep = this;
				// Speed 1 restores normal playback, since StepStartAction leaves clips at speed 0
				// to hold a frame.
				AnimationObject[AnimationClip].speed = 1.0f;
				AnimationObject.Play(AnimationClip);
				break;
			case StepType.Signal:
				SetHint(true);
				// The flag is set to true before the coroutine starts; otherwise the loop would
				// end at once and advance the pipeline.
				SignalFlag = true;
				OnStartWaitSignal.Invoke();
				co_OnWaitSignal = OnWaitSignal();
				StartCoroutine(co_OnWaitSignal);
				break;
			case StepType.DragAndDrop:
				m_DockItemBase.SetHint(true);
				m_MouseEventObject.enabled = true;
				if(RouteBySpace) {
					TargetSpace.Data = this;
				}
				m_DockItemBase.Data = this;
				// TargetSpace is placed in the slot and enabled, so the item can dock there.
				m_DockItemBase.DockTargets[DockSpaceIndex] = TargetSpace;
				m_DockItemBase.DockTargets[DockSpaceIndex].enabled = true;
				break;
			case StepType.DragAndDrop2D:
				m_DockItemBase.SetHint(true);
				m_UIDragElement.Dragable = true;
				if(RouteBySpace) {
					TargetSpace.Data = this;
				}
				m_DockItemBase.Data = this;
				m_DockItemBase.DockTargets[DockSpaceIndex] = TargetSpace;
				m_DockItemBase.DockTargets[DockSpaceIndex].enabled = true;
				break;
			}
		}

		public void OnInterruptStep() {
			Actions.OnInterrupt.Invoke();
			switch(Type) {
			case StepType.Signal:
				// The wait is stopped first, or it would see the cleared flag and advance the
				// pipeline.
				if(co_OnWaitSignal != null) {
					StopCoroutine(co_OnWaitSignal);
					co_OnWaitSignal = null;
				}
				OnEndWaitSignal.Invoke();
				SetHint(false);
				SignalFlag = false;
				break;
			case StepType.DragAndDrop:
				m_MouseEventObject.enabled = false;
				// The slot may already be empty, and in that case only dragging and the hint are
				// switched off.
				if(m_DockItemBase.DockTargets[DockSpaceIndex] != null) {
					m_DockItemBase.DockTargets[DockSpaceIndex].enabled = false;
					m_DockItemBase.DockTargets[DockSpaceIndex] = null;
				}
				m_DockItemBase.SetHint(false);
				break;
			case StepType.DragAndDrop2D:
				m_UIDragElement.Dragable = false;
				if(m_DockItemBase.DockTargets[DockSpaceIndex] != null) {
					m_DockItemBase.DockTargets[DockSpaceIndex].enabled = false;
					m_DockItemBase.DockTargets[DockSpaceIndex] = null;
				}
				m_DockItemBase.SetHint(false);
				break;
			}
		}

		public void OnLeaveStep() {
			Actions.OnLeave.Invoke();
			switch(Type) {
			case StepType.Animation:
				m_AnimationEffect.Time = 1.0f;
				break;
			case StepType.DragAndDrop:
				// Leaving disables the space but keeps it in the slot. The item stays draggable
				// and hinted as long as NoDockableSpace reports that another space remains.
				m_DockItemBase.DockTargets[DockSpaceIndex].enabled = false;
				if(m_DockItemBase.NoDockableSpace()) {
					m_MouseEventObject.enabled = false;
					m_DockItemBase.SetHint(false);
				}else {
					m_MouseEventObject.enabled = true;
					m_DockItemBase.SetHint(true);
				}
				break;
			case StepType.DragAndDrop2D:
				m_DockItemBase.DockTargets[DockSpaceIndex].enabled = false;
				if(m_DockItemBase.NoDockableSpace()) {
					m_UIDragElement.Dragable = false;
					m_DockItemBase.SetHint(false);
				}else {
					m_UIDragElement.Dragable = true;
					m_DockItemBase.SetHint(true);
				}
				break;
			case StepType.Signal:
				OnEndWaitSignal.Invoke();
				SetHint(false);
				break;
			}
		}

		/// <summary>
		/// Only the Animation style and both drag styles hold object references; Signal and Lua
		/// steps keep theirs unchanged.
		/// </summary>
		public void OnCloneObject(GameObject orig, GameObject new_obj) {
			switch(Type) {
			case StepType.Animation:
				AnimationObject = new_obj.GetComponent<Animation>();
				m_AnimationEffect = new_obj.GetComponent<AnimationEffect>();
				break;
			case StepType.DragAndDrop:
				DragObject = new_obj.gameObject;
				m_MouseEventObject = new_obj.GetComponent<MouseEventObject>();
				m_DockItemBase = new_obj.GetComponent<DockItemBase>();
				break;
			case StepType.DragAndDrop2D:
				DragObject = new_obj.gameObject;
				m_UIDragElement = new_obj.GetComponent<UIDragElement>();
				m_DockItemBase = new_obj.GetComponent<DockItemBase>();
				break;
			}
		}

		private void SetHint(bool actived) {
			if(Hint != null) {
				Hint.SetActive(actived);
				// The WorldToScreen placement is refreshed only when the hint is being shown and
				// that component is enabled.
				if(actived && wts != null && wts.enabled) {
					wts.UpdateData();
				}
			}
		}

		/// <summary>
		/// Only clears the flag; the pipeline advances when the waiting coroutine next checks it at
		/// the end of a frame. If no wait is running, nothing else happens.
		/// </summary>
		[DoToLua]
		public void SendSignal() {
			SignalFlag = false;
		}

		private IEnumerator OnWaitSignal() {
			while(SignalFlag) {
				yield return new WaitForEndOfFrame();
			}
			// The handle is cleared before Next, so if Next enters this step again, the new
			// coroutine's handle is not wiped.
			co_OnWaitSignal = null;
			Manager.Next(Pipeline.Name);
		}
		
		/// <summary>
		/// Invokes OnEndWaitSignal only when a wait was running, and leaves SignalFlag and the hint
		/// as they are.
		/// </summary>
		public void ResetStep() {
			switch(Type) {
			case StepType.Signal:
				if(co_OnWaitSignal != null) {
					StopCoroutine(co_OnWaitSignal);
					co_OnWaitSignal = null;
					OnEndWaitSignal.Invoke();
				}
				break;
			}
		}
	}
}
