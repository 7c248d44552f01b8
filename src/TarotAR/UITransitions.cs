/*
 * Drives a panel's show and hide animation. On Start every configured object is collapsed to zero
 * scale and its first move position. Each call to UIEnetrEffects takes a snapshot of the objects'
 * current scale and position, then runs one tween that carries them toward the expanded targets
 * (scale one, second position) or the collapsed ones (scale zero, first position). The Op flag
 * picks the direction and is shared by the call, the per-frame callback and the finishing
 * callback, which may flip it. An assigned main button is disabled while the tween runs, and the
 * main image either cross-fades with a sub image or has its sprite swapped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

using BelteMex.Tween;

namespace TarotAR
{
    public class UITransitions : MonoBehaviour
    {
        /// <summary>
        /// One animated object: OnScale and OnMov pick which properties tween, and OnRect chooses
        /// RectObj with anchored 2D positions over Obj with local 3D positions.
        /// </summary>
        [System.Serializable]
        public class ObjEffectInfo
        {
            public bool OnScale = false;
            public bool OnMov = false;
            public bool OnRect = false;
            public Transform Obj;
            public RectTransform RectObj;
            /// <summary>
            /// Index 0 is the collapsed position applied in Start and on collapse, index 1 the
            /// expanded position; MovRange2D holds the same pair for RectObj.
            /// </summary>
            public Vector3[] MovRange = new Vector3[2];
            public Vector2[] MovRange2D = new Vector2[2];
        }
        /// <summary>
        /// Direction flag read by the tween callback: true expands objects and fades the sub image
        /// in, false collapses them.
        /// </summary>
        public bool Op = false;
        /// <summary>
        /// While true, UIEnetrEffects does nothing at all, so neither event fires.
        /// </summary>
        public bool ButtonLock;
        public EventTrigger MainButton;
        public Image MainImage;
        public Image SubImage;
        /// <summary>
        /// Used only when there is no SubImage: entry 1 is set after a collapse, entry 0 after an
        /// expansion.
        /// </summary>
        public Sprite[] SpriteList = new Sprite[2];
        public UnityEvent OpenEvent;
        public UnityEvent CloseEvent;
        public TweenFunctionType OpenType;
        public TweenFunctionType CloseType;
        public float TweenTime;
        public ObjEffectInfo[] EffectObj;

        /// <summary>
        /// Kept so that SetUIBool can stop a tween that is still playing before it starts the next
        /// one.
        /// </summary>
        TweenParameter tween;
        void Start()
        {
            // Puts every object in the collapsed state, so the first expansion starts from scale
            // zero and MovRange[0].
            for (int i = 0; i < EffectObj.Length; i++)
            {
                if (EffectObj[i].OnScale && !EffectObj[i].OnRect) EffectObj[i].Obj.localScale = Vector3.zero;
                if (EffectObj[i].OnScale && EffectObj[i].OnRect) EffectObj[i].RectObj.localScale = Vector3.zero;
                if (EffectObj[i].OnMov && !EffectObj[i].OnRect) EffectObj[i].Obj.localPosition = EffectObj[i].MovRange[0];
                if (EffectObj[i].OnMov && EffectObj[i].OnRect) EffectObj[i].RectObj.anchoredPosition = EffectObj[i].MovRange2D[0];
            }
            // The sub image starts as fully transparent white.
            if (SubImage != null) SubImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }

        void Update()
        {
        }
        /// <summary>
        /// Forces a direction by setting Op before animating; the new tween starts from the
        /// objects' current values. When both MainButton and SubImage are set, UIEnetrEffects
        /// inverts Op first, so SetUIBool(true) then plays the collapse.
        /// </summary>
        public void SetUIBool(bool setOp)
        {
            if (tween != null && tween.IsPlaying) tween.StopTween();
            Op = setOp;
            UIEnetrEffects();
        }
        public void UIEnetrEffects()
        {
            if (ButtonLock == false)
            {
                // The tween interpolates from these snapshots, not from fixed states, so a
                // reversal part-way through continues from the current pose. They are read back by
                // element index i, so each entry needs the transform that its OnRect flag selects;
                // both position lists get an entry for every element, the unused one a zero.
                List<Vector3> TempScale = new List<Vector3>();
                List<Vector3> TempMov = new List<Vector3>();
                List<Vector2> TempMov2D = new List<Vector2>();
                // White at alpha 0 and alpha 1, the two endpoints of the image cross-fade.
                Color[] ObjAlpha = { new Color(1.0f, 1.0f, 1.0f, 0.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f) };
                Color[] TempColor = new Color[2];
                for (int i = 0; i < EffectObj.Length; i++)
                {
                    if (EffectObj[i].Obj != null && !EffectObj[i].OnRect)
                    {
                        TempScale.Add(EffectObj[i].Obj.localScale);
                        TempMov.Add(EffectObj[i].Obj.localPosition);
                        TempMov2D.Add(Vector2.zero);
                    }
                    if (EffectObj[i].RectObj != null && EffectObj[i].OnRect)
                    {
                        TempScale.Add(EffectObj[i].RectObj.localScale);
                        TempMov.Add(Vector3.zero);
                        TempMov2D.Add(EffectObj[i].RectObj.anchoredPosition);
                    }
                }
                if (MainButton != null)
                {
                    // With a sub image, Op is flipped here before animating and never in the
                    // finishing callback, so each press alternates direction.
                    if (SubImage != null)
                    {
                        TempColor[0] = MainImage.color;
                        TempColor[1] = SubImage.color;
                        Op = !Op;
                    }
                    // A disabled EventTrigger stops handling presses until the finishing callback
                    // enables it again.
                    MainButton.enabled = false;
                }
                TweenFunctionType type;
                // Op false plays the collapse with OpenType easing and fires CloseEvent. Op true
                // plays the expansion with CloseType easing and fires OpenEvent. Both events fire
                // before the tween runs.
                if (Op == false)
                {
                    type = OpenType;
                    CloseEvent.Invoke();
                }
                else
                {
                    type = CloseType;
                    OpenEvent.Invoke();
                }
                // Per-frame callback, where t is the tween's progress. Scale and position use
                // LerpUnclamped, so a t past 1 overshoots: t = 1.1 from scale 0 gives 1.1.
                // Color.Lerp clamps t to 0..1. The fade sits inside the object loop, so an empty
                // EffectObj leaves the colors unchanged.
                tween = TweenParameter.NewTween(this, string.Empty, TweenTime, (object o, float t, RunState s) =>
                {
                    for (int i = 0; i < EffectObj.Length; i++)
                    {
                        if (MainImage != null)
                        {
                            // Expansion: the main image fades out while the sub image fades in, so
                            // starting from alphas 1 and 0, t = 0.5 leaves both at 0.5.
                            if (Op)
                            {
                                if (SubImage != null)
                                {
                                    MainImage.color = Color.Lerp(TempColor[0], ObjAlpha[0], t);
                                    SubImage.color = Color.Lerp(TempColor[1], ObjAlpha[1], t);
                                }
                                if (EffectObj[i].OnScale)
                                {
                                    if (!EffectObj[i].OnRect)
                                        EffectObj[i].Obj.localScale = Vector3.LerpUnclamped(TempScale[i], Vector3.one, t);
                                    else
                                        EffectObj[i].RectObj.localScale = Vector3.LerpUnclamped(TempScale[i], Vector3.one, t);
                                }
                                if (EffectObj[i].OnMov)
                                {
                                    if (!EffectObj[i].OnRect)
                                        EffectObj[i].Obj.localPosition = Vector3.LerpUnclamped(TempMov[i], EffectObj[i].MovRange[1], t);
                                    else
                                        EffectObj[i].RectObj.anchoredPosition = Vector2.LerpUnclamped(TempMov2D[i], EffectObj[i].MovRange2D[1], t);
                                }
                            }
                            else
                            {
                                // Collapse: the main image fades back in and the sub image fades
                                // out.
                                if (SubImage != null)
                                {
                                    MainImage.color = Color.Lerp(TempColor[0], ObjAlpha[1], t);
                                    SubImage.color = Color.Lerp(TempColor[1], ObjAlpha[0], t);
                                }
                                if (EffectObj[i].OnScale)
                                {
                                    if (!EffectObj[i].OnRect)
                                        EffectObj[i].Obj.localScale = Vector3.LerpUnclamped(TempScale[i], Vector3.zero, t);
                                    else
                                        EffectObj[i].RectObj.localScale = Vector3.LerpUnclamped(TempScale[i], Vector3.zero, t);
                                }
                                if (EffectObj[i].OnMov)
                                {
                                    if (!EffectObj[i].OnRect)
                                        EffectObj[i].Obj.localPosition = Vector3.LerpUnclamped(TempMov[i], EffectObj[i].MovRange[0], t);
                                    else
                                        EffectObj[i].RectObj.anchoredPosition = Vector2.LerpUnclamped(TempMov2D[i], EffectObj[i].MovRange2D[0], t);
                                }
                            }
                        }
                        else
                        {
                            // Without a MainImage the same motion runs with no image fade.
                            if (Op)
                            {
                                if (EffectObj[i].OnScale)
                                {
                                    if (!EffectObj[i].OnRect)
                                        EffectObj[i].Obj.localScale = Vector3.LerpUnclamped(TempScale[i], Vector3.one, t);
                                    else
                                        EffectObj[i].RectObj.localScale = Vector3.LerpUnclamped(TempScale[i], Vector3.one, t);
                                }
                                if (EffectObj[i].OnMov)
                                {
                                    if (!EffectObj[i].OnRect)
                                        EffectObj[i].Obj.localPosition = Vector3.LerpUnclamped(TempMov[i], EffectObj[i].MovRange[1], t);
                                    else
                                        EffectObj[i].RectObj.anchoredPosition = Vector2.LerpUnclamped(TempMov2D[i], EffectObj[i].MovRange2D[1], t);
                                }
                            }
                            else
                            {
                                if (EffectObj[i].OnScale)
                                {
                                    if (!EffectObj[i].OnRect)
                                        EffectObj[i].Obj.localScale = Vector3.LerpUnclamped(TempScale[i], Vector3.zero, t);
                                    else
                                        EffectObj[i].RectObj.localScale = Vector3.LerpUnclamped(TempScale[i], Vector3.zero, t);
                                }
                                if (EffectObj[i].OnMov)
                                {
                                    if (!EffectObj[i].OnRect)
                                        EffectObj[i].Obj.localPosition = Vector3.LerpUnclamped(TempMov[i], EffectObj[i].MovRange[0], t);
                                    else
                                        EffectObj[i].RectObj.anchoredPosition = Vector2.LerpUnclamped(TempMov2D[i], EffectObj[i].MovRange2D[0], t);
                                }
                            }
                        }
                    }
                }, type, 0.0f, LoopType.None, 0u, 0.0f, 1.0f, null, null, (o) =>
                {
                    // Without a sub image, Op is flipped only here, after the motion. The sprite
                    // becomes SpriteList[1] after a collapse and SpriteList[0] after an expansion.
                    if (SubImage == null)
                    {
                        if (MainImage != null)
                        {
                            if (Op == false) MainImage.sprite = SpriteList[1];
                            else MainImage.sprite = SpriteList[0];
                        }
                        Op = !Op;
                    }
                    // Enables the button again that was disabled before the tween.
                    if (MainButton != null)
                    {
                        MainButton.enabled = true;
                    }
                }, 1.0f, false, false, 0.2f);
                // Nothing moves until this call, and the open or close event has already fired.
                tween.RunTween();
            }
        }
    }
}
