using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace BelteMex.Tween
{
	[SLua.CustomLuaClass]    
    public class TweenParameterBase{
		public string Name;

		/// <summary>
		/// 结束时动作，功能强大
		/// </summary>
		public Action<TweenParameterBase> FinalAction;
		/// <summary>
		/// 测试：开始时干什么，功能不强
		/// </summary>
		public Action<TweenParameterBase> StartAction;
		/// <summary>
		/// 当前时间进度
		/// </summary>
		public float TimeProgress;
		/// <summary>
		/// 时间缩放
		/// </summary>
		public float TimeScale = 1;
		/// <summary>
		/// 时间长度
		/// </summary>
		public float Time = 0.8f;
		/// <summary>
		/// 是否在FixedUpdate里刷新
		/// </summary>
		public bool FixedUpdate;
		/// <summary>
		/// 根据WaitTime定期刷新(输入帧数用这个)
		/// </summary>
		public bool WaitTimeUpdate;
		/// <summary>
		/// 刷新时间
		/// </summary>
		public float WaitTime = 0.2f;
		/// <summary>
		/// 暂停
		/// </summary>
		public bool Paused;
		/// <summary>
		/// 传参
		/// </summary>
		public object Data;
		[SLua.DoNotToLua]
        public object TweenData;

        /// <summary>
        /// Drives one tween as a coroutine: reports start at the start value, then eased values
        /// while t stays below 1, then reports end exactly once at the end value.
        /// </summary>
        public static IEnumerator Run(TweenParameterBase sender, float start, float end, TweenDelegate tweenFunc, OnUpdateDelegate onUpdate)
		{
			float t = 0f;

            // Durations at or below 1e-07 exit before any callback, so neither Start nor End
            // fires; this also guards the division by Time below.
            if (sender.Time <= 1e-07f)yield break;

			sender.TimeProgress = t;

			onUpdate(sender, start, RunState.Start);

			if (sender.FixedUpdate)
			{
				yield return new WaitForFixedUpdate();
				while (true)
				{
					if (!sender.Paused)
					{
						t += UnityEngine.Time.fixedDeltaTime * sender.TimeScale / sender.Time;
						if (t >= 1f) { break; }
						sender.TimeProgress = t;
						onUpdate(sender, tweenFunc(start, end, t), RunState.Running);
						// Reads TimeProgress back so onUpdate may seek or rewind the tween by
						// writing it; setting it to 1 or more ends the run on the next step.
						t = sender.TimeProgress;
					}
					yield return new WaitForFixedUpdate();
				}
			}
			else if (sender.WaitTimeUpdate)
			{
				// The wait is WaitTime, and each step adds WaitTime times TimeScale over Time.
				// With WaitTime 0.2, TimeScale 2 and Time 0.8, steps come every 0.2 s and add 0.5.
				yield return new WaitForSeconds(sender.WaitTime);
				while (true)
				{
					if (!sender.Paused)
					{
						t += sender.WaitTime * sender.TimeScale / sender.Time;
						if (t >= 1f) { break; }
						sender.TimeProgress = t;
						onUpdate(sender, tweenFunc(start, end, t), RunState.Running);
						t = sender.TimeProgress;
					}
					yield return new WaitForSeconds(sender.WaitTime);
				}
			}
			else
			{
				// Steps run after the frame renders; t advances by deltaTime times TimeScale over
				// Time, so a Time of 0.8 at 60 fps takes about 48 steps.
				yield return new WaitForEndOfFrame();
				while (true)
				{
					if (!sender.Paused)
					{
						t += UnityEngine.Time.deltaTime * sender.TimeScale / sender.Time;
						if (t >= 1f) { break; }
						sender.TimeProgress = t;
						onUpdate(sender, tweenFunc(start, end, t), RunState.Running);
						t = sender.TimeProgress;
					}
					yield return new WaitForEndOfFrame();
				}
			}

			// The final value is end itself, not tweenFunc(start, end, 1), so the tween always
			// lands exactly on end whatever the easing.
			onUpdate(sender, end, RunState.End);
		}
	}
}
