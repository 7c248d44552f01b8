/*
 * Repeats a beat on a coroutine. It fires OnStart once, then, while Continue holds, OnBeat, a wait
 * of NextDelayTime seconds and OnGetContinue, and finally OnFinal. Play restarts from OnStart;
 * Stop halts without firing OnFinal.
 */
using SLua;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace BelteMex.Tween {

	[CustomLuaClass(Inclusive = true)]
	public class Beater : MonoBehaviour {
		[DoToLua]
		public bool Continue = true;
		[DoToLua]
		public float NextDelayTime;

		public UnityEngine.Events.UnityEvent OnStart;
		public UnityEngine.Events.UnityEvent OnBeat;
		public UnityEngine.Events.UnityEvent OnGetContinue;
		public UnityEngine.Events.UnityEvent OnFinal;

		[DoToLua]
		public bool Playing {
			get {
				return ico != null;
			}
		}

		[DoToLua]
		public void Play() {
			if(ico != null) {
				StopCoroutine(ico);
			}
			ico = AnimationCo();
			StartCoroutine(ico);
		}

		[DoToLua]
		public void Stop() {
			if(ico != null) {
				StopCoroutine(ico);
				ico = null;
			}
		}
		
		private IEnumerator ico;

		private IEnumerator AnimationCo() {
			OnStart.Invoke();
			// Continue is checked right after OnGetContinue, so a listener there can end the loop
			// after the current beat.
			while(this.Continue) {
				OnBeat.Invoke();
				yield return new WaitForSeconds(NextDelayTime);
				OnGetContinue.Invoke();
			}
			OnFinal.Invoke();
			ico = null;
		}
	}
}
