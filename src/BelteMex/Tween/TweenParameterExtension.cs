/*
 * Builds tweens that animate the calling MonoBehaviour's transform position, rotation or scale, or
 * that run a caller-supplied update delegate. Each Create method fills a TweenParameter with
 * delay, duration, ease, loop and the update callback, and stores a private data object in
 * TweenData. The matching Do method is the same call with do_it set to true, so the tween starts
 * at once. The update callbacks cast the sender back to TweenParameter and its TweenData back to
 * the matching data class, so a callback only works with the data object built by its own Create
 * method.
 */
using UnityEngine;

namespace BelteMex.Tween
{
    [SLua.CustomLuaClass]
    public static class TweenParameterExtension {
        #region MoveTo
        /// <summary>
        /// Per-tween state for a move; the trans field holds the moving object's transform, taken
        /// from the script when the tween is created.
        /// </summary>
        class moveToData {
            /// <summary>
            /// Endpoint mode: 0 when both endpoints are Vector3, plus 2 when from is a Transform,
            /// plus 1 when to is a Transform, so 3 means both are Transforms.
            /// </summary>
            public int op;
            /// <summary>
            /// Governs both which Transform property is read from endpoint Transforms and which
            /// property of trans is written.
            /// </summary>
            public bool local;
            public Vector3 from;
            public Vector3 to;
            /// <summary>
            /// Endpoint Transforms are read on every update, not copied once, so a move follows a
            /// target that is itself moving.
            /// </summary>
            public Transform tfrom;
            public Transform tto;
            public Transform trans;
        }

        /// <summary>
        /// Interpolates between the two endpoints by t and writes the result to trans; the RunState
        /// argument does not change what is written.
        /// </summary>
        static void moveToOnUpdate(object o, float t,RunState s)
        {

            TweenParameter p = (TweenParameter)o;
            moveToData dt = (moveToData)p.TweenData;
            Vector3 newV;
            switch (dt.op)
            {
                default:
                    // LerpUnclamped lets t go below 0 or above 1, so an easing curve that
                    // overshoots moves the object past its endpoints; for example from (0,0,0) to
                    // (10,0,0) at t = 1.1 gives (11,0,0).
                    newV = Vector3.LerpUnclamped(dt.from, dt.to, t);
                    break;
                case 1:
                    if (dt.local)
                        newV = Vector3.LerpUnclamped(dt.from, dt.tto.localPosition, t);
                    else
                        newV = Vector3.LerpUnclamped(dt.from, dt.tto.position, t);
                    break;
                case 2:
                    if (dt.local)
                        newV = Vector3.LerpUnclamped(dt.tfrom.localPosition, dt.to, t);
                    else
                        newV = Vector3.LerpUnclamped(dt.tfrom.position, dt.to, t);
                    break;
                case 3:
                    if (dt.local)
                        newV = Vector3.LerpUnclamped(dt.tfrom.localPosition, dt.tto.localPosition, t);
                    else
                        newV = Vector3.LerpUnclamped(dt.tfrom.position, dt.tto.position, t);
                    break;
            }

            // The write uses the same local flag as the endpoint reads, so endpoints and target
            // are always in the same coordinate space.
            if (dt.local)
                dt.trans.localPosition = newV;
            else
                dt.trans.position = newV;
        }

        /// <summary>  /// 物体开始移动  /// </summary>  
        /// <param name="script">挂载脚本，通常用this</param>  
        /// <param name="time">移动动画持续的时间</param>  
        /// <param name="from">开始的坐标Vector3或Transform</param>  
        /// <param name="to">结束的坐标Vector3或Transform</param>  
        /// <param name="delay">延迟delay秒后开始播放动画</param>  
        /// <param name="easeType">移动动画类型</param>  
        /// <param name="delay">延迟delay秒后开始播放动画</param>  
        /// <param name="local">是否是局部坐标模式,如果为false则变为世界坐标模式</param>  
        public static TweenParameter DoMove(this MonoBehaviour script, float time, object from, object to, TweenFunctionType easeType, float delay = 0f, bool local = true, LoopType loop = LoopType.None)
        {
            return CreateMove(script, time, from, to, easeType, delay, local, loop, true);
        }

        /// <summary>
        /// from and to may each be a Vector3 or a Transform. Any other object fails the Transform
        /// cast with an exception. A null passes the cast and fails only when an update reads it.
        /// </summary>
        public static TweenParameter CreateMove(this MonoBehaviour script, float time, object from, object to, TweenFunctionType easeType, float delay = 0f, bool local = true, LoopType loop = LoopType.None, bool do_it = false)
        {
            TweenParameter item = new TweenParameter();
            item.Delay = delay;
            item.Time = time;
            // This callback receives the TweenParameter as its object argument, which is why
            // moveToOnUpdate can cast it back.
            item.OnOpdate = moveToOnUpdate;
            item.TweenType = easeType;
            item.Loop = loop;
            moveToData dt = new moveToData
            {
                trans = script.transform,
                local = local
            };
            item.TweenData = dt;
            // Example: from = someTransform and to = new Vector3(0,1,0) leaves op at 2, so each
            // update starts from someTransform's current position.
            if (from is Vector3)
            {
                dt.from = (Vector3)from;
            }
            else
            {
                // The +2 and +1 steps on op are independent, so the order of these two checks does
                // not matter.
                dt.op += 2;
                dt.tfrom = (Transform)from;
            }
            if (to is Vector3)
            {
                dt.to = (Vector3)to;
            }
            else
            {
                dt.op += 1;
                dt.tto = (Transform)to;
            }
            // With do_it false the tween is only bound to the script and is not started, leaving
            // the caller to start it later.
            if (do_it)
            {
                item.StartTween(script);
            }
            else
            {
                item.SetMonoBehaviour(script);
            }
            return item;
        }
        #endregion

        #region Rotation
        /// <summary>
        /// Same layout as the move data, but fixed endpoints are held as quaternions.
        /// </summary>
        class rotateToData
        {
            public int op;
            public bool local;
            public Quaternion from;
            public Quaternion to;
            public Transform tfrom;
            public Transform tto;
            public Transform trans;
        }

        /// <summary>
        /// Endpoint Transforms are read on every call, as in moveToOnUpdate, with the local flag
        /// choosing localRotation or rotation for both reading and writing.
        /// </summary>
        static void rotateToOnUpdate(object o, float t, RunState s)
        {
            TweenParameter p = (TweenParameter)o;
            rotateToData dt = (rotateToData)p.TweenData;
            Quaternion newQ;
            switch (dt.op)
            {
                default:
                    // SlerpUnclamped extrapolates past the endpoints when the eased t leaves 0..1,
                    // so overshooting eases rotate beyond the target orientation.
                    newQ = Quaternion.SlerpUnclamped(dt.from, dt.to, t);
                    break;
                case 1:
                    if (dt.local)
                        newQ = Quaternion.SlerpUnclamped(dt.from, dt.tto.localRotation, t);
                    else
                        newQ = Quaternion.SlerpUnclamped(dt.from, dt.tto.rotation, t);
                    break;
                case 2:
                    if (dt.local)
                        newQ = Quaternion.SlerpUnclamped(dt.tfrom.localRotation, dt.to, t);
                    else
                        newQ = Quaternion.SlerpUnclamped(dt.tfrom.rotation, dt.to, t);
                    break;
                case 3:
                    if (dt.local)
                        newQ = Quaternion.SlerpUnclamped(dt.tfrom.localRotation, dt.tto.localRotation, t);
                    else
                        newQ = Quaternion.SlerpUnclamped(dt.tfrom.rotation, dt.tto.rotation, t);
                    break;
            }

            if (dt.local)
                dt.trans.localRotation = newQ;
            else
                dt.trans.rotation = newQ;
        }

        public static TweenParameter DoRotate(this MonoBehaviour script, float time, object from, object to, TweenFunctionType easeType, float delay = 0f, bool local = true, LoopType loop = LoopType.None)
        {
            return CreateRotate(script, time, from, to, easeType, delay, local, loop, true);
        }

        public static TweenParameter CreateRotate(this MonoBehaviour script, float time, object from, object to, TweenFunctionType easeType, float delay = 0f, bool local = true, LoopType loop = LoopType.None, bool do_it = false)
        {
            TweenParameter item = new TweenParameter();
            item.Delay = delay;
            item.Time = time;
            item.OnOpdate = rotateToOnUpdate;
            item.TweenType = easeType;
            item.Loop = loop;
            rotateToData dt = new rotateToData()
            {
                trans = script.transform,
                local = local,
            };
            item.TweenData = dt;
            if (from is Vector3)
            {
                // A Vector3 endpoint is read as Euler angles in degrees and converted once here;
                // for example (0,90,0) becomes a 90 degree turn about the y axis.
                dt.from = Quaternion.Euler((Vector3)from);
            }
            else
            {
                dt.tfrom = (Transform)from;
                dt.op += 2;
            }
            if (to is Vector3)
            {
                dt.to = Quaternion.Euler((Vector3)to);
            }
            else
            {
                dt.op += 1;
                dt.tto = (Transform)to;
            }
            if (do_it)
            {
                item.StartTween(script);
            }
            else
            {
                item.SetMonoBehaviour(script);
            }
            return item;
        }
        #endregion

        #region Scale
        /// <summary>
        /// Scale data has no local flag because scale is always read from and written to
        /// localScale.
        /// </summary>
        class scaleToData
        {
            public int op;
            public Vector3 from;
            public Vector3 to;
            public Transform tfrom;
            public Transform tto;
            public Transform trans;
        }

        /// <summary>
        /// Same endpoint selection as the move and rotate callbacks, using localScale of any
        /// Transform endpoint, re-read on each call.
        /// </summary>
        static void scaleToOnUpdate(object o, float t, RunState s)
        {
            TweenParameter p = (TweenParameter)o;
            scaleToData dt = (scaleToData)p.TweenData;
            Vector3 newV;
            switch (dt.op)
            {
                default:
                    // Unclamped, so an overshooting ease can briefly scale beyond the target; from
                    // (1,1,1) to (2,2,2) at t = 1.2 gives (2.2,2.2,2.2).
                    newV = Vector3.LerpUnclamped(dt.from, dt.to, t);
                    break;
                case 1:
                    newV = Vector3.LerpUnclamped(dt.from, dt.tto.localScale, t);
                    break;
                case 2:
                    newV = Vector3.LerpUnclamped(dt.tfrom.localScale, dt.to, t);
                    break;
                case 3:
                    newV = Vector3.LerpUnclamped(dt.tfrom.localScale, dt.tto.localScale, t);
                    break;
            }
            // trans is the script's own transform, fixed when the tween is created.
            dt.trans.localScale = newV;
        }

        public static TweenParameter DoScale(this MonoBehaviour script, float time, object from, object to, TweenFunctionType easeType, float delay = 0f, LoopType loop = LoopType.None)
        {
            return CreateScale(script, time, from, to, easeType, delay, loop, true);
        }

        public static TweenParameter CreateScale(this MonoBehaviour script, float time, object from, object to, TweenFunctionType easeType, float delay = 0f, LoopType loop = LoopType.None, bool do_it = false)
        {
            TweenParameter item = new TweenParameter();
            item.Delay = delay;
            item.Time = time;
            item.OnOpdate = scaleToOnUpdate;
            item.TweenType = easeType;
            item.Loop = loop;
            scaleToData dt = new scaleToData()
            {
                trans = script.transform
            };
            item.TweenData = dt;
            // Same Vector3-or-Transform rule as CreateMove: a non-Transform object throws at the
            // cast and a null fails only at update time.
            if (from is Vector3)
            {
                dt.from = (Vector3)from;
            }
            else
            {
                dt.op += 2;
                dt.tfrom = (Transform)from;
            }
            if (to is Vector3)
            {
                dt.to = (Vector3)to;
            }
            else
            {
                dt.op += 1;
                dt.tto = (Transform)to;
            }
            if (do_it)
            {
                item.StartTween(script);
            }
            else
            {
                item.SetMonoBehaviour(script);
            }
            return item;
        }
        #endregion


        #region C# Custom
        /// <summary>  
        /// 物体开始异步刷新    
        /// 可以修改T参数进行动画设置
        /// 注意传参In ActionDelegate中like this:
        /// int v = (int)s.TweenPamater.TweenData;
        /// </summary>  
        /// <param name="script">挂载脚本，通常用this</param>  
        /// <param name="time">Tween动画持续的时间</param>  
        /// <param name="OnUpdate">动画回调接口</param>  
        /// <param name="FinalAction">最后一个动画执行动作</param>  
        /// <param name="data">传参</param>  
        /// <param name="delay">延迟delay秒后开始播放动画</param>  
        /// <param name="easeType">Tween动画类型</param>  
        [SLua.DoNotToLua]
        public static TweenParameter StartTween(this MonoBehaviour script, float time, OnUpdateDelegate onUpdate, TweenFunctionType easeType, object data = null, float delay = 0, LoopType loop = LoopType.None, float start = 0, float end = 1)
        {
            // Same as CreateTween with do_it true.
            return CreateTween(script, time, onUpdate, easeType, data, delay, loop, start, end, true);
        }
        /// <summary>  
        /// 创建Tween但不启动。  
        /// </summary> 
        /// <param name="do_it">true:启动相应Tween。false:不启动Tween动画，需搭配script.SetTween_Global(tp);使用。</param>
        [SLua.DoNotToLua]
        public static TweenParameter CreateTween(this MonoBehaviour script, float time, OnUpdateDelegate onUpdate, TweenFunctionType easeType, object data = null, float delay = 0, LoopType loop = LoopType.None, float start = 0, float end = 1, bool do_it = false)
        {
            TweenParameter tp = new TweenParameter();
            tp.Delay = delay;
            tp.Time = time;
            // Unlike the transform tweens, Start and End are set here from the caller's range,
            // defaulting to 0 and 1.
            tp.Start = start;
            tp.End = end;
            // data is stored as TweenData as given, so the update delegate has to cast it back to
            // the type the caller passed.
            tp.TweenData = data;
            // The caller's delegate is called with the TweenParameter as sender, and nothing else
            // in this class reads TweenData, so its use is left entirely to that delegate.
            tp.OnOpdate = onUpdate;
            tp.TweenType = easeType;
            tp.Loop = loop;
            if (do_it)
            {
                tp.StartTween(script);
            }
            else
            {
                // Bound to the script but not started; the do_it documentation above pairs this
                // with SetTween_Global to start it.
                tp.SetMonoBehaviour(script);
            }
            return tp;
        }
        #endregion

    }
}
