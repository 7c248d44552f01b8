/*
 * Fades a covering CanvasGroup from opaque to clear at Start. The cover blocks input during the
 * 1.2 second fade and stops blocking when it ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using BelteMex;
using BelteMex.Network;
using BelteMex.Extension;
using BelteMex.Tween;

namespace TarotAR
{
	public class CoverChange : MonoBehaviour
	{
		public CanvasGroup CG;
		TweenParameter tween;

		// Use this for initialization
		void Start()
		{
			CoverAlpha(1f, 0f);
		}

		// Update is called once per frame
		void Update()
		{
		}

		public void CoverAlpha(float nowAlpha, float targetAlpha)
		{
			CG.blocksRaycasts = true;
			tween = TweenParameter.NewTween(this, string.Empty, 1.2f, (object o, float t, RunState s) =>
			{
				CG.alpha = Mathf.Lerp(nowAlpha, targetAlpha, t);
			}, TweenFunctionType.easeOutSine, 0, LoopType.None, 0, 0, 1, null, null, (TweenParameterBase o) =>
			{
				CG.blocksRaycasts = false;
			}, 1, false, false, 0.2f).
			RunTween();
		}

		/// <summary>
		/// Sets the alpha at once and leaves blocksRaycasts as it is.
		/// </summary>
		public void CoverAlphaSET(float targetAlpha)
		{
			CG.alpha = targetAlpha;
		}
	}
}
