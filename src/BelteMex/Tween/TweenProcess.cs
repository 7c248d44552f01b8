using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelteMex.Tween
{
    /// <summary>
    /// Tweenパラメーター組み込みなしクラス<br />
    /// </summary>
    public class TweenProcess : TweenParameterBase
    {
        public class TweenItem
        {
			/// <summary>
			/// アップデートする関数
			/// </summary>
			public OnUpdateDelegate OnOpdate;

			/// <summary>
			/// 時間
			/// </summary>
			public float Time = 0.8f;

			/// <summary>
			/// 開始地点
			/// </summary>
			public float Start = 0f;

			/// <summary>
			/// 終了地点
			/// </summary>
			public float End = 1f;

			/// <summary>
			/// ディレイを計る
			/// </summary>
			public float Delay;

			/// <summary>
			/// アニメのタイプ
			/// </summary>
			public TweenFunctionType TweenType = TweenFunctionType.linear;

			/// <summary>
			/// アニメのタイプに関数ポインタが設定されていない場合は、この関数で対応
			/// </summary>
			public TweenDelegate CustomTweenFunction;
		}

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
        /// An empty list runs StartAction and FinalAction right away and then finishes.
        /// </summary>
        public List<TweenItem> Processes = new List<TweenItem>();

		/// <summary>
		/// コルーチンを訪問終了時に削除する。
		/// Monoをつけてくれて、同時期に二つ以上TweenのMonoを回すと問題発生するので、つけておいて欲しい。
		/// </summary>
		public bool ClearCoroutine = true;

		/// <summary>
		/// Gets a value indicating whether this <see cref="TweenProcess"/> is playing.
		/// </summary>
		/// <value><c>true</c> if is playing; otherwise, <c>false</c>.</value>
		public bool IsPlaying {
			get { return Coroutine != null; }
		}

		/// <summary>
		/// アニメの開始前に利用するMonoBehaviourを決める
		/// </summary>
		/// <param name="script">Script.</param>
		public void SetMonoBehaviour (MonoBehaviour script)
		{
			if (Coroutine == null) {
				_script = script;
			}
		}

		/// <summary>
		/// Tweenを始める
		/// <see cref="StartTween (MonoBehaviour)"/>
		/// </summary>
		public void StartTween ()
		{
			StartTween (_script);
		}

		/// <summary>
		/// Tweenを始める
		/// </summary>
		/// <param name="script">Script.</param>
		public void StartTween (MonoBehaviour script)
		{
			if (script == null) {
				return ;
			}
			if (Coroutine != null) {
				_script.StopCoroutine (Coroutine);
			}
			Coroutine = tweenCo ();
			this._script = script;
			script.StartCoroutine (Coroutine);
		}

		/// <summary>
		/// Tweenを止める
		/// </summary>
		public void StopTween ()
		{
			if (Coroutine != null) {
				_script.StopCoroutine (Coroutine);
				Coroutine = null;
			}
		}
		IEnumerator tweenCo ()
		{
			if (StartAction != null) {
				StartAction (this);
			}
			// Items run strictly one after another. Time is overwritten for each item because Run
			// reads it from this object.
			foreach(TweenItem item in Processes)
			{
				Time = item.Time;

				// Delay
				yield return new WaitForSeconds (item.Delay);
				
				var twFunc = TweenFunction.GetEasingFunction (item.TweenType);
				if (twFunc == null) {
						twFunc = item.CustomTweenFunction;
				}
				
				// ユーザー側からはあまり変化の仕方が見えないようにしておいた方がいい。後で反転などをごまかすため
				var start = item.Start;
				var end = item.End;
				
				IEnumerator it;
				// An item without an update callback aborts the whole list. FinalAction is skipped
				// and Coroutine is cleared as at the end of a run.
				if (item.OnOpdate != null) {
					it = Run (this, start, end, twFunc, item.OnOpdate);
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
			}
			

			// final処理
			if (FinalAction != null) {
				FinalAction (this);
			}

			// When this is false, Coroutine keeps its value after the run, IsPlaying stays true,
			// and a later StartTween stops the finished coroutine first.
			if (ClearCoroutine) {
				// ちゃんとした終了処理
				Coroutine = null;
			}
			yield break;
		}
	}
}
