using System;
using System.Collections;
using UnityEngine;
using SLua;

namespace BelteMex.Tween {

		/// <summary>
		/// Tweenパラメーター組み込みなしクラス<br />
		/// </summary>
[CustomLuaClass]
public class TweenParameter : TweenParameterBase {

		/// <summary>
		/// これが終わった処理から、次の処理に行く設定。
		/// </summary>
		public TweenParameter Next;

		/// <summary>
		/// 始めのツイーンをここで覚えている。
		/// </summary>
		private TweenParameter beginTween;
		/// <summary>
		/// Set on the chain head while a chain runs, so that StopTween called on any link can find
		/// and stop the link that is playing now.
		/// </summary>
		private TweenParameter currentTween;

		/// <summary>
		/// アップデートする関数
		/// </summary>
		public OnUpdateDelegate OnOpdate;

		/// <summary>
		/// 開始地点
		/// </summary>
		public float Start = 0;

		/// <summary>
		/// 終了地点
		/// </summary>
		public float End = 1f;

		/// <summary>
		/// ディレイを計る
		/// </summary>
		public float Delay = 0;

		/// <summary>
		/// ループの種類
		/// </summary>
		public LoopType Loop = LoopType.None;

		/// <summary>
		/// ループを指定回数で終わらせる
		/// </summary>
		public uint LoopCount = 0;

		/// <summary>
		/// ループが終りに何回残っているか数えるために使う。
		/// </summary>
		public int LoopRemain;

		/// <summary>
		/// アニメのタイプ
		/// </summary>
		public TweenFunctionType TweenType = TweenFunctionType.linear;

		/// <summary>
		/// アニメのタイプに関数ポインタが設定されていない場合は、この関数で対応
		/// </summary>
		public TweenDelegate CustomTweenFunction;

		/// <summary>
		/// 終了時にコルーチンを削除する。
		/// </summary>
		public bool ClearCoroutine = true;

		/// <summary>
		/// MonoBehaviourの指定がなかったら、前にあったスクリプトで実行する
		/// </summary>
		private MonoBehaviour _script;

		/// <summary>
		/// 動かしている間のコルーチンのチェック
		/// </summary>
		/// <value>The coroutine.</value>
		public IEnumerator Coroutine { get; private set; }

		/// <summary>
		/// アニメーションが動いているかどうか検査する
		/// </summary>
		public bool IsPlaying {
			// True from the start until the coroutine ends with ClearCoroutine set, or until
			// StopTween is called. If ClearCoroutine is false, this stays true after the tween has
			// finished.
			get { return Coroutine != null; }
		}

		/// <summary>
		/// 初期化する前に、利用する場所を設定する
		/// </summary>
		/// <param name="script">Script.</param>
		public void SetMonoBehaviour (MonoBehaviour script)
		{
			// The target script can only be changed while nothing is running, because
			// StopCoroutine has to be called on the same script that started the coroutine.
			if (Coroutine == null) {
				_script = script;
			}
		}

		/// <summary>
		/// Tweenを始める
		/// <see cref="StartTween()"/>
		/// </summary>
		public void StartAnime ()
		{
			StartTween ();
		}

		/// <summary>
		///  Tweenを始める
		/// <see cref="StartTween"/>
		/// </summary>
		public void StartAnimeMono (MonoBehaviour script)
		{
			StartTween (script);
		}

		/// <summary>
		/// Tweenを始める
		/// <see cref="StartTween ()"/>
		/// </summary>
		public void StartTween ()
		{
			StartTween (_script);
		}

		/// <summary>
		/// Tweenを始める
		/// </summary>
		public void StartTween (MonoBehaviour script)
		{
			// Any link of a chain restarts the whole chain from its head, and the passed script is
			// then ignored in favour of the head's own script.
			if (beginTween != null) {
				beginTween.StartTween ();
			} else {
				startTween (script);
			}
		}

		/// <summary>
		/// Tweenを動かすと、Tween自体が戻る
		/// lambdaで始まりにAdd()みたいに動かす前提
		/// </summary>
		/// <returns>The tween.</returns>
		public TweenParameter RunTween ()
		{
			if (beginTween != null) {
				return beginTween.RunTween ();
			}
			// Returns this tween without starting anything when no script has been set.
			return startTween (_script);
		}
		
		TweenParameter startTween (MonoBehaviour script)
		{
			// Does nothing when there is no script to host the coroutine. The tween stays idle and
			// IsPlaying stays false.
			if (script == null) {
				return this;
			}
			if (Coroutine != null) {
				// Any run already in progress is stopped on the old script before the new run
				// replaces it, so two runs never drive the same callback.
				_script.StopCoroutine (Coroutine);
			}
			// On a chain head, a later link still playing from the last run is stopped too, and
			// the head is the running link again.
			if (currentTween != null) {
				currentTween.stopTween ();
				currentTween = null;
			}
			Coroutine = tweenCo ();
			// The script is remembered before the coroutine starts, so that a stop or restart,
			// even one from StartAction, goes to the script now hosting it.
			this._script = script;
			script.StartCoroutine (Coroutine);
			return this;
		}
		
		/// <summary>
		/// Tweenを止める
		/// <see cref="StopTween"/>
		/// </summary>
		public void StopAnime ()
		{
			StopTween ();
		}

		/// <summary>
		/// Tweenを止める。
		/// <see cref="StopAnime"/>
		/// </summary>
		public void StopTween ()
		{
			// In a chain, the running link is reached through the head. The head stops itself only
			// before any Next link has taken over.
			if (beginTween != null) {
				if (beginTween.currentTween != null) {
					beginTween.currentTween.stopTween ();
				} else {
					beginTween.stopTween ();
				}
			} else if (currentTween != null) {
				currentTween.stopTween ();
			} else {
				stopTween ();
			}
		}

		void stopTween ()
		{
			if (Coroutine != null) {
				_script.StopCoroutine (Coroutine);
				Coroutine = null;
			}
		}
		
		// 外で計算したいときに使う
		/// <summary>
		/// Ease the specified easeType, t, a and b.
		/// </summary>
		/// <returns>The ease.</returns>
		/// <param name="easeType">Ease type.</param>
		/// <param name="t">T.</param>
		public static float Ease (TweenFunctionType easeType, float t, float a, float b)
		{
			// The same mapping as the one the coroutine uses. Unknown values fall back to linear,
			// so this method never returns without a value.
			switch (easeType) {
				case TweenFunctionType.easeInQuad:
						return TweenFunction.easeInQuad (a, b, t);
				case TweenFunctionType.easeOutQuad:
						return TweenFunction.easeOutQuad (a, b, t);
				case TweenFunctionType.easeInOutQuad:
						return TweenFunction.easeInOutQuad (a, b, t);
				case TweenFunctionType.easeInCubic:
						return TweenFunction.easeInCubic (a, b, t);
				case TweenFunctionType.easeOutCubic:
						return TweenFunction.easeOutCubic (a, b, t);
				case TweenFunctionType.easeInOutCubic:
						return TweenFunction.easeInOutCubic (a, b, t);
				case TweenFunctionType.easeInQuart:
						return TweenFunction.easeInQuart (a, b, t);
				case TweenFunctionType.easeOutQuart:
						return TweenFunction.easeOutQuart (a, b, t);
				case TweenFunctionType.easeInOutQuart:
						return TweenFunction.easeInOutQuart (a, b, t);
				case TweenFunctionType.easeInQuint:
						return TweenFunction.easeInQuint (a, b, t);
				case TweenFunctionType.easeOutQuint:
						return TweenFunction.easeOutQuint (a, b, t);
				case TweenFunctionType.easeInOutQuint:
						return TweenFunction.easeInOutQuint (a, b, t);
				case TweenFunctionType.easeInSine:
						return TweenFunction.easeInSine (a, b, t);
				case TweenFunctionType.easeOutSine:
						return TweenFunction.easeOutSine (a, b, t);
				case TweenFunctionType.easeInOutSine:
						return TweenFunction.easeInOutSine (a, b, t);
				case TweenFunctionType.easeInExpo:
						return TweenFunction.easeInExpo (a, b, t);
				case TweenFunctionType.easeOutExpo:
						return TweenFunction.easeOutExpo (a, b, t);
				case TweenFunctionType.easeInOutExpo:
						return TweenFunction.easeInOutExpo (a, b, t);
				case TweenFunctionType.easeInCirc:
						return TweenFunction.easeInCirc (a, b, t);
				case TweenFunctionType.easeOutCirc:
						return TweenFunction.easeOutCirc (a, b, t);
				case TweenFunctionType.easeInOutCirc:
						return TweenFunction.easeInOutCirc (a, b, t);
				case TweenFunctionType.linear:
						return TweenFunction.linear (a, b, t);
				case TweenFunctionType.spring:
						return TweenFunction.spring (a, b, t);
				case TweenFunctionType.easeInBounce:
						return TweenFunction.easeInBounce (a, b, t);
				case TweenFunctionType.easeOutBounce:
						return TweenFunction.easeOutBounce (a, b, t);
				case TweenFunctionType.easeInOutBounce:
						return TweenFunction.easeInOutBounce (a, b, t);
				case TweenFunctionType.easeInBack:
						return TweenFunction.easeInBack (a, b, t);
				case TweenFunctionType.easeOutBack:
						return TweenFunction.easeOutBack (a, b, t);
				case TweenFunctionType.easeInOutBack:
						return TweenFunction.easeInOutBack (a, b, t);
				case TweenFunctionType.easeInElastic:
						return TweenFunction.easeInElastic (a, b, t);
				case TweenFunctionType.easeOutElastic:
						return TweenFunction.easeOutElastic (a, b, t);
				case TweenFunctionType.easeInOutElastic:
						return TweenFunction.easeInOutElastic (a, b, t);
				default:
						return TweenFunction.linear (a, b, t);
			}
		}

		[DoNotToLua]
		public static TweenParameter Do (MonoBehaviour mono, float time,  OnUpdateDelegate onUpdate,  TweenFunctionType easeType = TweenFunctionType.easeInOutSine, float delay = 0f, LoopType loop = LoopType.None , float start = 0f, float end = 1f, object data = null)
		{
			// Do is Create with do_it set, so the tween starts at once on mono. If mono is null,
			// the tween is still returned but never runs.
			return Create (mono, time, onUpdate, easeType, delay, loop , start, end, data, true);
		}

		[DoNotToLua]
		public static TweenParameter Create (
		MonoBehaviour mono,
		float time,
		OnUpdateDelegate onUpdate,
		TweenFunctionType easeType = TweenFunctionType.easeInOutSine,
		float delay = 0,
		LoopType loop = LoopType.None ,
		float start = 0,
		float end = 1f,
		object data = null,
		bool do_it = false)
		{
			TweenParameter tp = new TweenParameter ();
			tp.Time = time;
			tp.OnOpdate = onUpdate;
			tp.TweenType = easeType;
			tp.Delay = delay;
			tp.Loop = loop;
			tp.Start = start;
			tp.End = end;
			tp.Data = data;
			// tpが始まった際はそこから行く
			tp.SetMonoBehaviour (mono);
			if (do_it) {
				tp.StartTween ();
			}
			return tp;
		}

		/// <summary>
		/// Creates a tween and returns it without starting it.
		/// </summary>
		/// <returns>The tween.</returns>
		/// <param name="ease"> Ease type.</param>
		/// <param name="name"> Name.</param>
		/// <param name="time"> Time.</param>
		/// <param name="update"> Update.</param>
		/// <param name="delay"> Delay.</param>
		/// <param name="loop"> Loop.</param>
		/// <param name="loopCount"> Loop count.</param>
		/// <param name="start"> Start.</param>
		/// <param name="end"> End.</param>
		/// <param name="data"> Data.</param>
		/// <param name="startAct"> Start act.</param>
		/// <param name="finalAct"> Final act.</param>
		/// <param name="timeScale"> Time scale.</param>
		/// <param name="fixedUpdate"> If set to <c>true</c> fixed update.</param>
		/// <param name="waitTimeUpdate"> If set to <c>true</c> wait time update.</param>
		/// <param name="waitTime"> Wait time.</param>
		/// <param name="mono">Mono.</param>
		[DoNotToLua]
		public static TweenParameter NewTween (
		 MonoBehaviour mono,
		 string name = "" ,
		 float time = 0.8f,
		 OnUpdateDelegate update = null,
		 TweenFunctionType ease = TweenFunctionType.linear ,
		 float delay = 0f,
		 LoopType loop = LoopType.None , uint loopCount = 0,
		 float start = 0f,
		 float end = 1f,
		 object data = null,
		 Action<TweenParameterBase> startAct = null,
		 Action<TweenParameterBase> finalAct = null,
		 float timeScale = 1f,
		 bool fixedUpdate = false,
		 bool waitTimeUpdate = false,
		 float waitTime = 0.2f
		 )
		{
			TweenParameter tp = new TweenParameter () {
				Name = name,
				Time = time,
				OnOpdate = update,
				TweenType = ease,
				Delay = delay,
				Loop = loop,
				LoopCount = loopCount,
				Start = start,
				End = end,
				Data = data,
				StartAction = startAct,
				FinalAction = finalAct,
				TimeScale = timeScale,
				FixedUpdate = fixedUpdate, 
				WaitTimeUpdate = waitTimeUpdate,
				WaitTime = waitTime
			};
			// tpが始まった際はそこから行く
			tp.SetMonoBehaviour (mono);
			return tp;
		}

		[DoNotToLua]
		public void DoList ()
		{

		}

		/// <summary>
		/// 組み込まれたツイーンを作り、返す。
		/// MonoBehaviourはすでにセットされているから、
		/// 特に指定ない場合はそこから始まる
		/// </summary>
		[DoNotToLua]
		public TweenParameter NextTween (
		string name = "" ,
		float time = 0.8f,
		OnUpdateDelegate update = null,
		TweenFunctionType ease = TweenFunctionType.linear ,
		float delay = 0f,
		LoopType loop = LoopType.None , uint loopCount = 0,
		float start = 0f,
		float end = 1f,
		object data = null,
		Action<TweenParameterBase> startAct = null,
		Action<TweenParameterBase> finalAct = null,
		float timeScale = 1f,
		bool fixedUpdate = false, 
		bool waitTimeUpdate = false,
		float waitTime = 0.2f
		)
		{
			// Each call replaces Next, so calling this twice on the same link keeps only the
			// second follow-up.
			Next = new TweenParameter () {
				Name = name,
				Time = time,
				OnOpdate = update,
				TweenType = ease,
				Delay = delay,
				Loop = loop,
				LoopCount = loopCount,
				Start = start,
				End = end,
				Data = data,
				StartAction = startAct,
				FinalAction = finalAct,
				TimeScale = timeScale,
				FixedUpdate = fixedUpdate, 
				WaitTimeUpdate = waitTimeUpdate,
				WaitTime = waitTime
			};
			// tpが始まった際はそこから行く
			Next.SetMonoBehaviour (_script);
			// Every link points at the first tween, not at the previous one. StartTween and
			// StopTween on any link then act through that single head.
			if (beginTween != null) {
				Next.beginTween = beginTween;
			} else {
				Next.beginTween = this;
			}
			return Next;
		}
		
		IEnumerator tweenCo ()
		{
			if (StartAction != null) {
				StartAction (this);
			}
			// Delay
			if (Delay > 0) {
				yield return new WaitForSeconds (Delay);
			}
			// A null result falls back to CustomTweenFunction, so that delegate is only used for
			// types the lookup does not map.
			TweenDelegate twFunc = TweenFunction.GetEasingFunction (TweenType);
			if (twFunc == null) {
				twFunc = CustomTweenFunction;
			}

			// ユーザー側からはあまり変化の仕方が見えないようにしておいた方がいい。後で反転などをごまかすため
			var start = Start;
			var end = End;
			// The count is reset on each start. LoopCount 0 means loop forever, and 3 gives three
			// passes in total.
			LoopRemain = (int)LoopCount;

			for (; ; ) {
				IEnumerator it;
				// Without an update callback the coroutine ends here without FinalAction, and
				// clears Coroutine as a finished run does.
				if (OnOpdate != null) {
					it = Run (this, start, end, twFunc, OnOpdate);
				} else {
					// 動くツイーン関数が必須
					if (ClearCoroutine) {
						Coroutine = null;
					}
					yield break;
				}
				while (it.MoveNext ()) {
					yield return it.Current;
				}

				// Loop処理
				if (Loop != LoopType.None) {
					switch (Loop) {
						case LoopType.PingPong:
							// そのままだと、PingPongしていないことがわからないので、
							// ゴリ押しでやっている
							var temp = start;
							start = end;
							end = temp;
							break;
					}
					// LoopRemain 0 means endless looping. Otherwise it counts down, for example 3
					// goes to 2 and then 1, and the loop stops when it reaches 1.
					if (LoopRemain > 1 || LoopRemain == 0) {
						if (LoopRemain > 0) {
							--LoopRemain;
						}
						continue;
					}
				}

				// final処理
				if (FinalAction != null) {
					FinalAction (this);
				}

				// The script is captured before Coroutine is cleared, so the next link starts on
				// the same script as this one.
				var script = _script;

				if (ClearCoroutine) {
					// ちゃんとした終了処理
					Coroutine = null;
				}
				// Nextルーチンを起動
				if (Next != null) {
					// 次のNextを動かしている人になる
					if (Next.beginTween != null) {
						// Recorded before starting so that StopTween on any link stops the link
						// that is now running.
						Next.beginTween.currentTween = Next;
					}
					Next.startTween (script);
				}
				yield break;
			}
		}
	}
}
