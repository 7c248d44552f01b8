/*
 * Wraps a TweenParameter for the inspector and Lua. Awake builds the TweenParameter from the
 * serialized start values, picks the callback that receives each tweened value, and wires up
 * StartAction and FinalAction. After that, every property reads and writes the TweenParameter
 * directly, so the serialized fields no longer matter. Connect and InverseConnect restart the
 * tween from the eased value at the current progress.
 */
using SLua;
using UnityEngine;
using BelteMex.PropertyDrawerLib;

namespace BelteMex.Tween {

	[CustomLuaClass(Inclusive = true)]
	public class Tween : MonoBehaviour {

		[System.Serializable]
		public class TweenEvent : PropertyDrawerLib.MethodEntry.ActionEntry<object, float, RunState> {
		}

		[System.Serializable]
		public class TweenFuncEvent : PropertyDrawerLib.MethodEntry.FunctionEntry<float,float,float,float> {
		}

		/// <summary>
		/// These fields are copied once in Awake; editing them while the tween runs does nothing.
		/// </summary>
		[HeaderAttribute("Start Values(Not changed at running)")]
		[SerializeField]
		private float _Time = 0.8f;
		[SerializeField]
		private float _Delay = 0;
		[SerializeField]
		private float _StartT = 0;
		[SerializeField]
		private float _EndT = 1;

		/// <summary>
		/// True sends values to ValueFunction; false sends them to Value, or to OnUpdate when that
		/// entry is set.
		/// </summary>
		[SerializeField]
		private bool UseUnityEvent;
		[SerializeField]
		[ShowIfCondition("ShowUnityEvent")]
		public FloatUnityEvent ValueFunction;

		[ShowIfCondition("HideUnityEvent")]
		[SerializeField]
		private PropertyDrawerLib.MethodEntry.FloatAction Value;

		[SerializeField]
		[ShowIfCondition("HideUnityEvent")]
		private TweenEvent OnUpdate;
		
		[SerializeField]
		private TweenFunctionType _TweenType = TweenFunctionType.easeInOutSine;
		[SerializeField]
		private LoopType _Loop;
		[SerializeField]
		private uint _LoopCount;

		[SerializeField]
		private DetailGroup Details;

		[System.Serializable]
		public class DetailGroup {
			/// <summary>
			/// 开始回调
			/// </summary>
			public UnityEngine.Events.UnityEvent StartAction;
			/// <summary>
			/// 结束回调
			/// </summary>
			public UnityEngine.Events.UnityEvent FinalAction;
			[ShowIfCondition("HideUnityEvent")]
			public TweenFuncEvent CustomTweenFunction;

			public float TimeScale = 1;
			public bool FixedUpdate;
			public bool WaitTimeUpdate;
			public float WaitTime = 0.2f;
		}

		/// <summary>
		/// Created in Awake, so any property or method used before Awake meets a null.
		/// </summary>
		private TweenParameter tween;
		[DoToLua]
		public bool IsPlaying {
			get {
				return tween.IsPlaying;
			}
		}

		[DoToLua]
		public float StartT {
			get {
				return tween.Start;
			}
			set {
				tween.Start = value;
			}
		}
		[DoToLua]
		public float EndT {
			get {
				return tween.End;
			}
			set {
				tween.End = value;
			}
		}
		[DoToLua]
		public float Delay {
			get {
				return tween.Delay;
			}
			set {
				tween.Delay = value;
			}
		}
		[DoToLua]
		public float Time {
			get {
				return tween.Time;
			}
			set {
				tween.Time = value;
			}
		}
		[DoToLua]
		public TweenFunctionType TweenType {
			get {
				return tween.TweenType;
			}
			set {
				tween.TweenType = value;
			}
		}

		[DoToLua]
		public LoopType LoopType {
			get {
				return tween.Loop;
			}
			set {
				tween.Loop = value;
			}
		}

		[DoToLua]
		public uint LoopCount {
			get {
				return tween.LoopCount;
			}
			set {
				tween.LoopCount = value;
			}
		}
		[DoToLua]
		public int LoopRemain {
			get {
				return tween.LoopRemain;
			}
			set {
				tween.LoopRemain = value;
			}
		}

		[DoToLua]
		public void StartTween() {
			tween.StartTween();
		}

		[DoToLua]
		public void StopTween() {
			tween.StopTween();
		}

		[DoToLua]
		public bool Paused {
			get {
				return tween.Paused;
			}
			set {
				tween.Paused = value;
			}
		}

		[DoToLua]
		public float TimeProgress {
			get {
				return tween.TimeProgress;
			}
			set {
				tween.TimeProgress = value;
			}
		}

		[DoToLua]
		public TweenParameter TweenParameter {
			get {
				return this.tween;
			}
		}
		
		/// <summary>
		/// Both callbacks ignore the TweenParameterBase argument and only fire the inspector
		/// events.
		/// </summary>
		private void _StartAction(TweenParameterBase tp) {
			Details.StartAction.Invoke();
		}
		
		private void _FinalAction(TweenParameterBase tp) {
			Details.FinalAction.Invoke();
		}

		public void SetValue(object o, float value, RunState s) {
			Value.Invoke(value);
		}
		public void SetValueUnityEvent(object o, float value, RunState s) {
			ValueFunction.Invoke(value);
		}

		/// <summary>
		/// With StartT 0, EndT 1 and progress 0.4, StartT becomes f(0, 1, 0.4), and the tween
		/// restarts toward 0.
		/// </summary>
		[DoToLua]
		public void InverseConnect() {
			float ts = tween.TimeProgress;
			TweenDelegate f = TweenFunction.GetEasingFunction(TweenType);
			StartT = f(StartT, EndT, ts);
			// Any end other than exactly 1 flips to 1, so an EndT of 0.5 becomes 1.
			if (EndT == 1) {
				EndT = 0;
			}
			else {
				EndT = 1;
			}
			StartTween();
		}

		/// <summary>
		/// Restarts the same way as InverseConnect, but toward the given end.
		/// </summary>
		[DoToLua]
		public void Connect(float endT) {
			float ts = tween.TimeProgress;
			TweenDelegate f = TweenFunction.GetEasingFunction(TweenType);
			StartT = f(StartT, EndT, ts);
			EndT = endT;
			StartTween();
		}

		[DoToLua]
		public void Connect(bool show) {
			if (show) {
				Connect(1);
			}
			else {
				Connect(0);
			}
		}

		private void Awake() {
			//初始化Tween对象
			tween = new TweenParameter();
			tween.Time = _Time;
			tween.Start = _StartT;
			tween.End = _EndT;
			tween.Delay = _Delay;
			tween.Loop = _Loop;
			tween.LoopCount = _LoopCount;
			tween.TweenType = _TweenType;
			
			// The UnityEvent route leaves CustomTweenFunction unset, so a custom easing applies
			// only when UseUnityEvent is false.
			if (UseUnityEvent) {
				tween.OnOpdate = SetValueUnityEvent;
			} else {
				tween.OnOpdate = SetValue;
				
				// A set OnUpdate replaces SetValue, so the tween then never calls Value.
				if (OnUpdate.IsEntrySet) {
					tween.OnOpdate = OnUpdate.Invoke;
				}
				if (Details.CustomTweenFunction.IsEntrySet) {
					tween.CustomTweenFunction = Details.CustomTweenFunction.Invoke;
				}
			}

			tween.StartAction = _StartAction;
			tween.FinalAction = _FinalAction;

			// The detail settings are copied after the callbacks, and the host component is handed
			// over last.
			tween.TimeScale = Details.TimeScale;
			tween.FixedUpdate = Details.FixedUpdate;
			tween.WaitTimeUpdate = Details.WaitTimeUpdate;
			tween.WaitTime = Details.WaitTime;
			
			tween.SetMonoBehaviour(this);
		}

		private void Start() {
		}

	}


	/// <summary>
	/// A UnityEvent carrying a float and a RunState, the same pair that TweenEvent receives after
	/// its object argument.
	/// </summary>
	[System.Serializable]
	public class OnMouseUpAnimaitonEvent : UnityEngine.Events.UnityEvent<float, RunState> {

	}
}
