/*
 * Drives one change to an object during a step. OnStart records the target's current state, and
 * each Invoke(time) blends from that record toward a goal, using time as the blend factor. The
 * goal is the fixed Position, EulerAngles, Scale or AnimeTime, or TransformValue's values when
 * TransformValue is set. OnStart must run before Invoke, because only OnStart fills the begin_
 * fields. MakeClone and OnCloneObject copy the action for a cloned object and add the copy to a
 * MainStep's begin or end action list, and OnDestroyObject takes it back out.
 */
using System.Collections.Generic;
using UnityEngine;

using BelteMex.Operation;
using BelteMex.PropertyDrawerLib;

namespace BelteMex.StepAnimation {
	public class StepStartAction : MonoBehaviour, IAnotherNameComponent {
		public string Name;
		
		[EnumFlag]
		public StartActionFlag Flag;

		[EnumFlag]
		public ActionType Type;

		/// <summary>
		/// Only one of these two is used, chosen by DestroyInBegin, both for the removal queues and
		/// for registering clones.
		/// </summary>
		[HideInInspector]
		public MainStep BeginMainStep;
		[HideInInspector]
		public MainStep EndMainStep;

		public bool DestroyIt;
		[ShowIfCondition("editor_Destroy")]
		public bool DestroyInBegin;

		[ShowIfCondition("editor_Transform")]
		public Transform TargetTransform;

		[ShowIfCondition("editor_Position")]
		public Vector3 Position;
		/// <summary>
		/// Captured in local or world space according to Local at OnStart; Invoke writes back in
		/// whatever space Local holds at that time.
		/// </summary>
		private Vector3 begin_Position;

		[ShowIfCondition("editor_EulerAngles")]
		public Vector3 EulerAngles;
		/// <summary>
		/// Local also decides whether TransformValue's local or world position and rotation is the
		/// goal; scale is always local.
		/// </summary>
		[ShowIfCondition("editor_Transform")]
		public bool Local = true;
		private Quaternion begin_Rotation;
		[ShowIfCondition("editor_EulerAngles2")]
		public LerpType AngleLerpType = LerpType.Slerp;

		[ShowIfCondition("editor_Scale")]
		public Vector3 Scale;
		private Vector3 begin_Scale;

		/// <summary>
		/// When set, its values are read on every Invoke, so moving it while the blend runs changes
		/// the goal.
		/// </summary>
		[ShowIfCondition("editor_Transform")]
		public Transform TransformValue;

		[ShowIfCondition("editor_Animation")]
		public Animation Anime;
		[ShowIfCondition("editor_Animation")]
		public string AnimeClip;
		[ShowIfCondition("editor_Animation")]
		public float AnimeTime;
		private float begin_AnimeTime;

		[System.Serializable]
		public class InvokeActions {
			public UnityEngine.Events.UnityEvent OnStartBefore;
			public UnityEngine.Events.UnityEvent OnStartAfter;

			public FloatUnityEvent InvokeBefore;
			public FloatUnityEvent InvokeAfter;
			public UnityEngine.Events.UnityEvent OnFinal;
		}
		public InvokeActions Actions;

		public enum StartActionFlag {
			DoLerp = 0x01,
		}

		public enum ActionType {
			Position = 0x01,
			EulerAngles = 0x02,
			Scale = 0x04,
			LuaVariable = 0x08,
			Animation = 0x10,
		}

		public enum LerpType {
			Lerp = 0,
			Slerp = 1,
		}
		
		public string AnotherName { get { return Name; } }


		public void OnStart() {
			Actions.OnStartBefore.Invoke();
			if(TargetTransform != null) {
				if((Type & ActionType.Position) != 0) {
					if(Local) {
						begin_Position = TargetTransform.localPosition;
					}
					else {
						begin_Position = TargetTransform.position;
					}
				}
				if ((Type & ActionType.EulerAngles) != 0) {
					if(Local) {
						begin_Rotation = TargetTransform.localRotation;
					}
					else {
						begin_Rotation = TargetTransform.rotation;
					}
				}
				if((Type & ActionType.Scale) != 0) {
					begin_Scale = TargetTransform.localScale;
				}
			}
			if ((Type & ActionType.Animation) != 0 && Anime != null) {
				AnimationState astate = Anime[AnimeClip];
				AnimationEffect effect = Anime.GetComponent<AnimationEffect>();
				// A playing clip supplies its current normalized time; otherwise the start is the
				// AnimationEffect's stored Time, so Anime's object needs that component.
				if(Anime.isPlaying){
					begin_AnimeTime = astate.normalizedTime;
				}else {
					begin_AnimeTime = effect.Time;
				}
			}
			Actions.OnStartAfter.Invoke();
		}

		public void Invoke(float time) {
			Actions.InvokeBefore.Invoke(time);
			if (TargetTransform != null) {
				if ((Type & ActionType.Position) != 0) {
					if (Local) {
						// The blend is unclamped: begin (0,0,0) and goal (2,0,0) give (1,0,0) at
						// time 0.5 and (3,0,0) at time 1.5.
						TargetTransform.localPosition = Vector3.LerpUnclamped(begin_Position, TransformValue == null ? Position : TransformValue.localPosition, time);
					}
					else {
						TargetTransform.position = Vector3.LerpUnclamped(begin_Position, TransformValue == null ? Position : TransformValue.position, time);
					}
				}
				if ((Type & ActionType.EulerAngles) != 0) {
					Quaternion targetRotation;
					if(TransformValue == null) {
						targetRotation = Quaternion.Euler(EulerAngles);
					}else if(Local){
						targetRotation = TransformValue.localRotation;
					}else {
						targetRotation = TransformValue.rotation;
					}
					Quaternion rotation;
					switch(AngleLerpType){
					case LerpType.Lerp:
						rotation = Quaternion.LerpUnclamped(begin_Rotation, targetRotation, time);
						break;
					case LerpType.Slerp:
					default:
						rotation = Quaternion.SlerpUnclamped(begin_Rotation, targetRotation, time);
						break;
					}
					if (Local) {
						TargetTransform.localRotation = rotation;
					}
					else {
						TargetTransform.rotation = rotation;
					}
				}
				if ((Type & ActionType.Scale) != 0) {
					TargetTransform.localScale = Vector3.LerpUnclamped(begin_Scale, TransformValue == null ? Scale : TransformValue.localScale, time);
				}
			}
			if ((Type & ActionType.Animation) != 0 && Anime != null) {
				AnimationState astate = Anime[AnimeClip];
				// Unlike the transform blends, Mathf.Lerp clamps time to 0..1: begin 0.2,
				// AnimeTime 1 and time 0.5 give 0.6.
				float tval = Mathf.Lerp(begin_AnimeTime, AnimeTime, time);
				astate.normalizedTime = tval;
				astate.speed = 0;
				if(time == 1.0f) {
					AnimationEffect effect = Anime.GetComponent<AnimationEffect>();
					// The reached time is stored in AnimationEffect, which OnStart reads as the
					// start whenever the clip is not playing.
					effect.Time = tval;
					astate.speed = 0;
					Anime.Play(AnimeClip);
				}else {
					astate.speed = 0;
					Anime.Play(AnimeClip);
				}
			}
			Actions.InvokeAfter.Invoke(time);
			// This is exact float equality, so a last call with 0.999 never fires OnFinal or
			// destroys anything.
			if(time == 1.0f) {
				Actions.OnFinal.Invoke();
				if(DestroyIt) {
					// Type is a set of flags; a combined Type such as Position plus Scale destroys
					// the target too.
					if((Type & ActionType.Animation) != 0) {
						Destroy(Anime.gameObject);
					}
					if((Type & (ActionType.Position | ActionType.EulerAngles | ActionType.Scale)) != 0) {
						Destroy(TargetTransform.gameObject);
					}
					if(DestroyInBegin) {
						if(BeginMainStep) {
							BeginMainStep.ToRemoveBeginList.Add(this);
						}
					}
					else {
						if(EndMainStep) {
							EndMainStep.ToRemoveEndList.Add(this);
						}
					}
				}
			}
		}

		public void Actions_SetParent(Transform parent) {
			TargetTransform.SetParent(parent);
		}

		/// <summary>
		/// Instantiates this action's whole GameObject and points the copy at targetObj for each
		/// set flag. When targetObj has a MouseEventObjectEffect or LifeAnimation, the copy's
		/// OnDestroyObject is hooked to its destroy event, so the copy goes away with its target.
		/// </summary>
		public StepStartAction MakeClone(GameObject orig, GameObject targetObj) {
			GameObject ngo = Instantiate<GameObject>(gameObject);
			ngo.transform.parent = gameObject.transform.parent;
			StepStartAction ssa = ngo.GetComponent<StepStartAction>();
			// Type is a set of flags, so each flag that is set points its part at the copy.
			if ((Type & ActionType.Animation) != 0) {
				ssa.Anime = targetObj.GetComponent<Animation>();
			}
			if ((Type & (ActionType.Position | ActionType.EulerAngles | ActionType.Scale)) != 0) {
				ssa.TargetTransform = targetObj.transform;
				MouseEventObjectEffect meoe = targetObj.GetComponent<MouseEventObjectEffect>();
				if(meoe != null) {
					meoe.OnDestroy.AddListener(ssa.OnDestroyObject);
				}
				LifeAnimation la = targetObj.GetComponent<LifeAnimation>();
				if(la != null) {
					la.OnDestroyObject.AddListener(ssa.OnDestroyObject);
				}
			}
			return ssa;
		}

		public void OnCloneObject(GameObject orig, GameObject new_obj) {
			if (DestroyInBegin) {
				BeginMainStep.BeginActions.Add(MakeClone(orig, new_obj));
			}
			else {
				EndMainStep.EndActions.Add(MakeClone(orig, new_obj));
			}
		}

		/// <summary>
		/// Removes this action from the list that DestroyInBegin selects, then destroys this
		/// action's own GameObject.
		/// </summary>
		public void OnDestroyObject() {
			if (DestroyInBegin) {
				BeginMainStep.BeginActions.Remove(this);
			}
			else {
				EndMainStep.EndActions.Remove(this);
			}
			Destroy(gameObject);
		}
	}
}
