/*
 * Interprets an inspector-built list of statements that call configured commands, either to
 * completion in one call or as a coroutine that pauses between statements. Both runners walk
 * Commands in order and dispatch on each statement's type. After every statement they apply any
 * jump that Line has stored in jumpLine. A string-keyed dictionary holds variables shared by both
 * runners: Function statements store results in it, and the Set and Get helpers write and read it.
 * The remaining public methods are small math, vector and output helpers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI = UnityEngine.UI;
using BelteMex.PropertyDrawerLib;
using System;
using SLua;

namespace BelteMex.ProgramTool
{
	[CustomLuaClass(Inclusive=true)]
    public class ExecuteCommand : MonoBehaviour
    {

        public enum ActionType
        {
            Command,
            Entry
        }
        /// <summary>
        /// Action runs MainAction; Function stores MainAction's result under VariableToSave; IfElse
        /// picks MainAction or SecondAction by If; IfEqual through IfSmallerEqual compare IfValue1
        /// with IfValue2; ForLoop runs MainAction Count times.
        /// </summary>
        public enum StatementType
        {
            Action,
            IfElse, IfEqual,
            ForLoop,
            IfBigger, IfSmaller, IfBiggerEqual, IfSmallerEqual,
            Function,
        }
        [Serializable]
        public class Statement
        {
            /// <summary>
            /// Name that Line(string) searches for; the first statement with a matching label wins.
            /// </summary>
            public string Label;
            public StatementType Type;
            [ShowIfCondition("condition_IfElse", true)]
            public PropertyDrawerLib.MethodEntry.BooleanFunction If;

            [ShowIfCondition("condition_IfEqual", true)]
            public MethodCommand IfValue1;
            [ShowIfCondition("condition_IfEqual", true)]
            public MethodCommand IfValue2;

            [ShowIfCondition("condition_ForLoop", true)]
            public int Count;

            public MethodCommand MainAction;
            /// <summary>
            /// Runs when the statement's condition is false.
            /// </summary>
            [ShowIfCondition("condition_If", true)]
            public MethodCommand SecondAction;

            [ShowIfCondition("condition_Function", true)]
            public string VariableToSave;

            public string Comment;
        }

        public Statement[] Commands;
        public float LoopWaitTime = 0.02f;
        public bool StopPreviousAnimation = true;
        /// <summary>
        /// -1 while no jump is pending; otherwise the index the run loop moves to after the current
        /// statement, before its own increment.
        /// </summary>
        private int jumpLine = 0;
        /// <summary>
        /// Variables shared by both runners and the Get and Set helpers; nothing here removes
        /// entries, so they persist between runs.
        /// </summary>
        private Dictionary<string, object> dic = new Dictionary<string, object>();
		/// <summary>
		/// Resets every command of every statement, including those its type does not use.
		/// </summary>
		public void reset()
		{
			foreach (var s in Commands) {
				s.If.reset ();
				s.IfValue1.reset ();
				s.IfValue2.reset ();
				s.MainAction.reset ();
				s.SecondAction.reset ();
			}
		}
        public bool True() { return true; }
        public bool False() { return false; }

        public string String(string val) { return val; }
        public float Float(float val) { return val; }

        public float GetLoopWaitTime() { return LoopWaitTime; }
        public void SetLoopWaitTime(float val) { LoopWaitTime = val; }

        /// <summary>
        /// A missing name leaves val null, so GetS and GetO return null while the value-type
        /// getters throw. A stored value must also be exactly the requested type: a float saved
        /// with Set cannot be unboxed by GetI.
        /// </summary>
        public string GetS(string name)
        {
            object val;
            dic.TryGetValue(name, out val);
            return (string)val;
        }
        public int GetI(string name)
        {
            object val;
            dic.TryGetValue(name, out val);
            return (int)val;
        }
        public float GetF(string name)
        {
            object val;
            dic.TryGetValue(name, out val);
            return (float)val;
        }
        public Vector2 GetV2(string name)
        {
            object val;
            dic.TryGetValue(name, out val);
            return (Vector2)val;
        }
        public Vector3 GetV3(string name)
        {
            object val;
            dic.TryGetValue(name, out val);
            return (Vector3)val;
        }
        public Color GetC(string name)
        {
            object val;
            dic.TryGetValue(name, out val);
            return (Color)val;
        }
        public UnityEngine.Object GetO(string name)
        {
            object val;
            dic.TryGetValue(name, out val);
            return (UnityEngine.Object)val;
        }
        /// <summary>
        /// Returns null for a missing name, leaving the caller to check the type.
        /// </summary>
        [DoToLua]
        public object Get(string name)
        {
            object val;
            dic.TryGetValue(name, out val);
            return val;
        }
        /// <summary>
        /// Each overload boxes the value under name, replacing any earlier value of whatever type.
        /// </summary>
        [DoToLua]
        public void Set(string name, string val) { dic[name] = val; }
        [DoToLua]
        public void Set(string name, float val) { dic[name] = val; }
        [DoToLua]
        public void Set(string name, int val) { dic[name] = val; }
        [DoToLua]
        public void Set(string name, bool val) { dic[name] = val; }
        [DoToLua]
        public void Set(string name, Vector2 val) { dic[name] = val; }
        [DoToLua]
        public void Set(string name, Vector3 val) { dic[name] = val; }
        [DoToLua]
        public void Set(string name, Color val) { dic[name] = val; }
        [DoToLua]
        public void Set(string name, UnityEngine.Object val) { dic[name] = val; }

        /// <summary>
        /// Color.Lerp clamps t to [0,1]; the vector overloads below do not, so t=1.5 from (0,0) to
        /// (2,0) gives (3,0).
        /// </summary>
        public Color Lerp(Color a, Color b, float t)
        {
            return Color.Lerp(a, b, t);
        }
        public Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a * (1 - t) + b * t;
        }
        public Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return a * (1 - t) + b * t;
        }

        public float Abs(float a)
        {
            return Mathf.Abs(a);
        }
        public float Add(float a, float b)
        {
            return a + b;
        }
        public float Sub(float a, float b)
        {
            return a - b;
        }
        public float Mul(float a, float b)
        {
            return a * b;
        }
        /// <summary>
        /// Float division, so b=0 yields infinity or NaN rather than throwing.
        /// </summary>
        public float Div(float a, float b)
        {
            return a / b;
        }
        public float Pow(float a, float b)
        {
            return Mathf.Pow(a, b);
        }
        public float Sin(float a)
        {
            return Mathf.Sin(a);
        }
        public float Cos(float a)
        {
            return Mathf.Cos(a);
        }
        public float Tan(float a)
        {
            return Mathf.Tan(a);
        }

        /// <summary>
        /// Result in radians. DeltaAngle works in degrees and gives the shortest signed difference,
        /// e.g. from 350 to 10 gives 20.
        /// </summary>
        public float Atan2(float y, float x)
        {
            return Mathf.Atan2(y, x);
        }

        public float DeltaAngle(float a, float b)
        {
            return Mathf.DeltaAngle(a, b);
        }

        public float Deg2Rad()
        {
            return Mathf.Deg2Rad;
        }
        public float Rad2Deg()
        {
            return Mathf.Rad2Deg;
        }
        public float PI()
        {
            return Mathf.PI;
        }


        public Vector3 Add(Vector3 a, Vector3 b)
        {
            return a + b;
        }
        public Vector2 Add(Vector2 a, Vector2 b)
        {
            return a + b;
        }
        public Vector3 Sub(Vector3 a, Vector3 b)
        {
            return a - b;
        }
        public Vector2 Sub(Vector2 a, Vector2 b)
        {
            return a - b;
        }
        public Vector3 Mul(Vector3 a, float b)
        {
            return a * b;
        }
        public Vector2 Mul(Vector2 a, float b)
        {
            return a * b;
        }

        public Vector2 NormalizeV2(Vector2 a)
        {
            return a.normalized;
        }
        public float Distance(Vector2 a, Vector2 b)
        {
            return Vector2.Distance(a, b);
        }
        public Vector3 NormalizeV3(Vector3 a)
        {
            return a.normalized;
        }
        public float DistanceV3(Vector3 a, Vector3 b)
        {
            return Vector3.Distance(a, b);
        }


        /// <summary>
        /// Stores val under name in the variable dictionary; nothing is logged.
        /// </summary>
        public void PrintVariable(string name, object val)
        {
            dic[name] = val;
        }
        public void Print(string val)
        {
            Debug.Log(val);
        }
        /// <summary>
        /// Leaves the text unchanged when name is missing.
        /// </summary>
        public void SetTextFromVariable(UnityEngine.UI.Text text, string name)
        {
            object val;
            if (dic.TryGetValue(name, out val))
            {
                text.text = val.ToString();
            }
        }

        /// <summary>
        /// The run loop sets i to the found index and then increments it, so execution resumes at
        /// the statement after the labelled one: a label at index 3 continues with index 4.
        /// </summary>
        public void Line(string label)
        {
            for (int i = 0; i < Commands.Length; i++)
            {
                // A null or empty label matches nothing and falls through to the not-found case.
                if (!string.IsNullOrEmpty(label) && Commands[i].Label == label)
                {
                    jumpLine = i;
                    return;
                }
            }
            //not found
            jumpLine = Commands.Length;
        }
        /// <summary>
        /// Same resume-after rule as the label form: Line(0) continues at index 1. A negative line
        /// is ignored, because only jumpLine &gt;= 0 is applied. A line at or beyond
        /// Commands.Length - 1 ends the run.
        /// </summary>
        public void Line(int line)
        {
            jumpLine = line;
        }

        /// <summary>
        /// Non-null from the start of an animated run until it finishes or is stopped; IsAnimating
        /// reads it.
        /// </summary>
        IEnumerator animationRoutine;
        [DoToLua]
        public bool IsAnimating { get { return animationRoutine != null; } }

        [DoToLua]
        public void StopAnimation()
        {
            if (animationRoutine != null)
            {
                StopCoroutine(animationRoutine);
                animationRoutine = null;
            }
        }

        /// <summary>
        /// With StopPreviousAnimation set, a running animation is stopped and a new one starts from
        /// the first statement; otherwise the call does nothing while one is running.
        /// </summary>
        [DoToLua]
        public void InvokeAnimation()
        {
            if (StopPreviousAnimation)
            {
                if (animationRoutine != null) StopCoroutine(animationRoutine);
                animationRoutine = InvokeAnimationCo();
                StartCoroutine(animationRoutine);
            }
            else
            {
                if (animationRoutine == null)
                {
                    animationRoutine = InvokeAnimationCo();
                    StartCoroutine(animationRoutine);
                }
            }
        }

        /// <summary>
        /// Same dispatch as Invoke, but waits after every statement and between ForLoop passes. The
        /// wait is LoopWaitTime times Time.timeScale in scaled seconds, which comes to about
        /// LoopWaitTime in real time: 0.02 at timeScale 0.5 becomes 0.01 scaled seconds, taking
        /// 0.02 real seconds.
        /// </summary>
        IEnumerator InvokeAnimationCo()
        {
            // Discards any jump requested before the run started.
            jumpLine = -1;
            for (var i = 0; i < Commands.Length; i++)
            {
                var st = Commands[i];
                switch (st.Type)
                {
                    case StatementType.Action:
                        st.MainAction.Invoke();
                        break;
                    case StatementType.Function:
                        dic[st.VariableToSave] = st.MainAction.Invoke();
                        break;
                    case StatementType.IfElse:
                        if (st.If.Invoke())
                        {
                            st.MainAction.Invoke();
                        }
                        else
                        {
                            st.SecondAction.Invoke();
                        }
                        break;
                    case StatementType.IfEqual:
                    case StatementType.IfBigger:
                    case StatementType.IfSmaller:
                    case StatementType.IfBiggerEqual:
                    case StatementType.IfSmallerEqual:
                        {
                            var v1 = st.IfValue1.Invoke();
                            var v2 = st.IfValue2.Invoke();
                            var c = v1 as IComparable;
                            // As in Invoke, an ordered comparison needs both values to be IComparable.
                            if (c != null && v2 is IComparable)
                            {
                                // CompareTo on built-in numbers throws when the two values differ
                                // in type, so a float compared with an int fails; both commands
                                // must return the same type.
                                var compareResult = c.CompareTo(v2);
                                // The chain falls through to <= for IfSmallerEqual, the only type
                                // left.
                                if (st.Type == StatementType.IfEqual ? compareResult == 0 :
                                    st.Type == StatementType.IfBigger ? compareResult > 0 :
                                    st.Type == StatementType.IfBiggerEqual ? compareResult >= 0 :
                                    st.Type == StatementType.IfSmaller ? compareResult < 0 : compareResult <= 0)
                                {
                                    st.MainAction.Invoke();
                                }
                                else
                                {
                                    st.SecondAction.Invoke();
                                }
                            }
                            else if (st.Type == StatementType.IfEqual)
                            {
                                // Equals compares boxed values such as vectors and colours by value.
                                if (object.Equals(v1, v2))
                                {
                                    st.MainAction.Invoke();
                                }
                                else
                                {
                                    st.SecondAction.Invoke();
                                }
                            }
                        }
                        // Reaching here without taking a branch means the values were not both
                        // comparable and the type was an ordering one, e.g. vectors with IfBigger;
                        // then neither action runs.
                        break;
                    case StatementType.ForLoop:
                        for (var x = 0; x < st.Count; x++)
                        {
                            st.MainAction.Invoke();
                            // No wait after the last pass, because the per-statement wait below
                            // follows at once.
                            if (x < st.Count - 1)
                                yield return new WaitForSeconds(LoopWaitTime * Time.timeScale);
                        }
                        break;
                }
                // A jump requested during this statement, including inside a ForLoop pass, takes
                // effect only after the whole statement has run.
                if (jumpLine >= 0) i = jumpLine;
                jumpLine = -1;
                yield return new WaitForSeconds(LoopWaitTime * Time.timeScale);
            }
            // Only reached when the run completes; StopAnimation clears the field itself.
            animationRoutine = null;
        }

        /// <summary>
        /// Stores t under the name "t" before running, so Get or GetF can read it during the run.
        /// </summary>
        [DoToLua]
        public void Invoke(float t)
        {
            dic["t"] = t;
            Invoke();
        }

        /// <summary>
        /// Runs all statements in this call with no waits; a backward jump repeats statements
        /// within the same call.
        /// </summary>
        [DoToLua]
        public void Invoke()
        {
            jumpLine = -1;
            for (var i = 0; i < Commands.Length; i++)
            {
                var st = Commands[i];
                switch (st.Type)
                {
                    case StatementType.Action:
                        st.MainAction.Invoke();
                        break;
                    case StatementType.Function:
                        dic[st.VariableToSave] = st.MainAction.Invoke();
                        break;
                    case StatementType.IfElse:
                        if (st.If.Invoke())
                        {
                            st.MainAction.Invoke();
                        }
                        else
                        {
                            st.SecondAction.Invoke();
                        }
                        break;
                    case StatementType.IfEqual:
                    case StatementType.IfBigger:
                    case StatementType.IfSmaller:
                    case StatementType.IfBiggerEqual:
                    case StatementType.IfSmallerEqual:
                        {
                            var v1 = st.IfValue1.Invoke();
                            var v2 = st.IfValue2.Invoke();
                            // A null result is not comparable and goes to the IfEqual branch,
                            // where two nulls count as equal.
                            var c1 = v1 as IComparable;
                            var c2 = v2 as IComparable;
                            if (c1 != null && c2 != null)
                            {
                                var compareResult = c1.CompareTo(v2);
                                var ifResult = false;
                                switch (st.Type)
                                {
                                    case StatementType.IfEqual:
                                        ifResult = compareResult == 0;
                                        break;
                                    case StatementType.IfBigger:
                                        ifResult = compareResult > 0;
                                        break;
                                    case StatementType.IfBiggerEqual:
                                        ifResult = compareResult >= 0;
                                        break;
                                    case StatementType.IfSmaller:
                                        ifResult = compareResult < 0;
                                        break;
                                    case StatementType.IfSmallerEqual:
                                        ifResult = compareResult <= 0;
                                        break;
                                }

                                if (ifResult)
                                {
                                    st.MainAction.Invoke();
                                }
                                else
                                {
                                    st.SecondAction.Invoke();
                                }
                            }
                            else if (st.Type == StatementType.IfEqual)
                            {
                                // Equals compares boxed values such as vectors and colours by value.
                                if (object.Equals(v1, v2))
                                {
                                    st.MainAction.Invoke();
                                }
                                else
                                {
                                    st.SecondAction.Invoke();
                                }
                            }
                        }
                        break;
                    // A Count of zero or less runs nothing.
                    case StatementType.ForLoop:
                        for (var x = 0; x < st.Count; x++)
                        {
                            st.MainAction.Invoke();
                        }
                        break;
                }
                // The loop's own increment follows, so execution continues after the jump target.
                if (jumpLine >= 0) i = jumpLine;
                jumpLine = -1;
            }
        }

    }
}
