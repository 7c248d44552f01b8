/*
 * Cross-fades between UI panels held as CanvasGroups. UIChange fires the target's StartEvent,
 * blocks input on every panel and fades all panels out from their current alpha. It then resets
 * their scrollbars and scroll positions, fades the target in, and unblocks only the target before
 * firing its EndEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using BelteMex.Tween;
using System;

public class UISwitch : MonoBehaviour
{
    [Serializable]
    public class UIList
    {
        public CanvasGroup CG;
        public UnityEngine.UI.Scrollbar SB;
        public ScrollRectCtrl SRCtrl;
        public UnityEvent StartEvent;
        public UnityEvent EndEvent;
    }
    public UIList[] UILists;

    void Start()
    {

    }

    void Update()
    {

    }

    TweenParameter tween;

    public void UIChange(int ID)
    {
        UILists[ID].StartEvent.Invoke();

        List<float> UIAlpha = new List<float>();
        for (int i = 0; i < UILists.Length; i++)
        {
            UILists[i].CG.blocksRaycasts = false;
            // Alphas are recorded before the fade, so panels that are already partly faded start
            // from where they are.
            UIAlpha.Add(UILists[i].CG.alpha);
        }

        tween = TweenParameter.NewTween(this, string.Empty, 0.5f, (o, t, s) =>
        {
            for (int i = 0; i < UILists.Length; i++)
            {
                UILists[i].CG.alpha = Mathf.Lerp(UIAlpha[i], 0, t);
            }
        }, TweenFunctionType.linear, 0f, LoopType.None, 0, 0, 1f, null, null, o => 
        {
            for (int i = 0; i < UILists.Length; i++)
            {
                if (UILists[i].SB != null)
                {
                    // Reset while every panel is invisible, so the jump back is not seen.
                    UILists[i].SB.value = 1f;
                }

                if (UILists[i].SRCtrl != null)
                {
                    UILists[i].SRCtrl.ToPoint(0);
                }
            }
        }, 1f, false, false, 0.2f).NextTween(string.Empty, 0.5f, (o, t, s) =>
        {
            // Only the target comes back; the others stay at alpha 0 with input still blocked.
            UILists[ID].CG.alpha = Mathf.Lerp(0, 1, t);
        }, TweenFunctionType.linear, 0f, LoopType.None, 0, 0, 1f, null, null, o => 
        {
            UILists[ID].CG.blocksRaycasts = true;
            UILists[ID].EndEvent.Invoke();
        }, 1f, false, false, 0.2f).RunTween();
    }
}
