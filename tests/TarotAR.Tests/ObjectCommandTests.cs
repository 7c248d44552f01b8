// ObjectCommand: a program tree built by a caller, run on its lifecycle events and Invoke calls, saved into
// its records and restored through OnAfterDeserialize.
using System;
using System.Collections.Generic;
using BelteMex.ProgramTool.Command;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// Each case below hangs an ObjectCommand on a GameObject, fills its Variables and Root with
    /// the static builders, then drives it by activation, PlayerLoop steps, Invoke calls or
    /// cloning, and reads the variables back.
    /// </summary>
    public class ObjectCommandTests
    {
        /// <summary>
        /// xUnit makes a new instance for every case, so the shared PlayerLoop is reset and given
        /// the same fixed step and pacing before each one runs.
        /// </summary>
        public ObjectCommandTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
        }

        /// <summary>
        /// Default(type) runs before Value is set, so the literal keeps the value given here and
        /// not the type's default.
        /// </summary>
        static DataNode Lit(ObjectCommand p, DataType type, object value)
        {
            var d = new DataNode(p).Default(type);
            d.Value = value;
            return d;
        }

        static VariableNode Get(ObjectCommand p, string name)
        {
            var v = new VariableNode(p).Default();
            v.Name = name;
            return v;
        }

        /// <summary>
        /// An assignment is a variable read turned around: the same node with IsSet on and
        /// ValueToSet as the right-hand side.
        /// </summary>
        static VariableNode Set(ObjectCommand p, string name, CommandNode value)
        {
            var v = Get(p, name);
            v.IsSet = true;
            v.ValueToSet = value;
            return v;
        }

        /// <summary>
        /// Items fill Item1, Item2 and Item3 in order, so a conditional takes (condition, then,
        /// else), as in Program; at least one item is needed, because items[0] is read without a
        /// check.
        /// </summary>
        static OperatorNode Op(ObjectCommand p, OperatorType type, params CommandNode[] items)
        {
            var o = new OperatorNode(p) { Operator = type, Item1 = items[0] };
            if (items.Length > 1) o.Item2 = items[1];
            if (items.Length > 2) o.Item3 = items[2];
            return o;
        }

        /// <summary>
        /// Bind resolves the signature text, and InitValue runs before Parameters is indexed; for a
        /// generic method the type arguments are filled, MakeGeneric closes it and InitValue runs
        /// again before the arguments are placed.
        /// </summary>
        static MethodNode Call(ObjectCommand p, CommandNode target, string signature, Type[] generic, params CommandNode[] args)
        {
            var m = new MethodNode(p).Default();
            m.Object = target;
            m.Bind(signature);
            m.InitValue();
            if (generic != null)
            {
                for (int i = 0; i < generic.Length; i++) m.GenericTypes[i] = generic[i];
                m.MakeGeneric();
                m.InitValue();
            }
            for (int i = 0; i < args.Length; i++) m.Parameters[i] = args[i];
            return m;
        }

        static ActionNode Do(ObjectCommand p, CommandNode e) => new ActionNode(p) { Action = e };

        static StatementListNode Block(ObjectCommand p, params StatementNode[] statements)
        {
            var b = new StatementListNode(p);
            b.Statements.AddRange(statements);
            return b;
        }

        /// <summary>
        /// ElseActions is touched only when an else branch is given, so a plain if keeps whatever
        /// Default gave it.
        /// </summary>
        static OperationNode Flow(ObjectCommand p, OperationType type, CommandNode condition, StatementNode body, StatementNode other = null)
        {
            var o = new OperationNode(p).Default(type);
            o.Condition = condition;
            o.Actions = body;
            if (other != null) o.ElseActions = other;
            return o;
        }

        static DataNode Int(ObjectCommand p, int i) => Lit(p, DataType.Integer, i);

        /// <summary>
        /// sum = 0; i = 0; while (i &lt; 5) { i = i + 1; if (i == 2) continue; if (i == 4) break; sum = sum + i; }
        /// foreach (x in list) sum = sum + GetLocal&lt;int&gt;("x"); do i = i - 1; while (i &gt; 0);
        /// switch (s) { "a": word = "A"; default: word = "other"; }  v = new Vector3(1, 2, 3) * 2;
        /// big = sum &gt; 5 ? "big" : "small"; m = Math.Max(sum, 20); leave; sum = 999;
        /// </summary>
        static void Program(ObjectCommand p, List<int> list)
        {
            // A fresh dictionary comes first, because AddVariable and SetVariable work on
            // Variables.
            p.Variables = new Dictionary<string, DataNode>();
            p.AddVariable("sum", DataType.Integer);
            p.AddVariable("i", DataType.Integer);
            p.AddVariable("s", DataType.String);
            p.AddVariable("word", DataType.String);
            p.AddVariable("big", DataType.String);
            p.AddVariable("m", DataType.Integer);
            p.AddVariable("v", DataType.Vector3);
            p.AddVariable("list", DataType.IList);
            p.SetVariable("list", list);

            // The program itself as an Object literal, so the call below can read the foreach
            // local "x" through GetLocal<int>.
            var self = Lit(p, DataType.Object, p);
            var x = Call(p, self, "T GetLocal[T](System.String)", new[] { typeof(int) }, Lit(p, DataType.String, "x"));
            // The foreach binds each list item to the local "x"; with { 1, 2, 3 } it adds 6 to
            // sum.
            var each = new OperationNode(p).Default(OperationType.ForEach);
            each.ForeachItemName = "x";
            each.Condition = Get(p, "list");
            each.Actions = Do(p, Set(p, "sum", Op(p, OperatorType.Add, Get(p, "sum"), x)));

            // The switch picks the SwitchItems entry whose key matches s; with s never set here
            // the "default" entry runs and word becomes "other".
            var choose = new OperationNode(p).Default(OperationType.Switch);
            choose.Condition = Get(p, "s");
            choose.SwitchItems["a"] = Do(p, Set(p, "word", Lit(p, DataType.String, "A")));
            choose.SwitchItems["default"] = Do(p, Set(p, "word", Lit(p, DataType.String, "other")));

            // new Vector3(1, 2, 3); the tree below multiplies it by 2 to get (2, 4, 6).
            var vector = new ConstructorNode(p).Default(typeof(Vector3));
            vector.Bind("Void .ctor(Single, Single, Single)");
            vector.InitValue();
            for (int i = 0; i < 3; i++) vector.Parameters[i] = Lit(p, DataType.Float, i + 1f);

            // Trace: the while loop sets sum to 1 at i = 1, skips i = 2, reaches 4 at i = 3 and
            // breaks at i = 4; the foreach lifts sum to 10; the do-while counts i from 4 to 0; 10
            // > 5 gives "big"; Max(10, 20) gives 20; Leave stops before sum = 999.
            p.Root = Block(p,
                Do(p, Set(p, "sum", Int(p, 0))),
                Do(p, Set(p, "i", Int(p, 0))),
                Flow(p, OperationType.WhileLoop, Op(p, OperatorType.Less, Get(p, "i"), Int(p, 5)), Block(p,
                    Do(p, Set(p, "i", Op(p, OperatorType.Add, Get(p, "i"), Int(p, 1)))),
                    Flow(p, OperationType.If, Op(p, OperatorType.Equal, Get(p, "i"), Int(p, 2)), new ControlNode(p) { Type = ControlType.Continue }),
                    Flow(p, OperationType.If, Op(p, OperatorType.Equal, Get(p, "i"), Int(p, 4)), new ControlNode(p) { Type = ControlType.Break }),
                    Do(p, Set(p, "sum", Op(p, OperatorType.Add, Get(p, "sum"), Get(p, "i")))))),
                each,
                Flow(p, OperationType.DoWhile, Op(p, OperatorType.Greater, Get(p, "i"), Int(p, 0)),
                    Do(p, Set(p, "i", Op(p, OperatorType.Subtract, Get(p, "i"), Int(p, 1))))),
                choose,
                Do(p, Set(p, "v", Op(p, OperatorType.Multiply, vector, Lit(p, DataType.Float, 2f)))),
                Do(p, Set(p, "big", Op(p, OperatorType.Condition, Op(p, OperatorType.Greater, Get(p, "sum"), Int(p, 5)),
                    Lit(p, DataType.String, "big"), Lit(p, DataType.String, "small")))),
                Do(p, Set(p, "m", Call(p, Lit(p, DataType.Type, typeof(Math)), "Int32 Max(Int32, Int32)", null, Get(p, "sum"), Int(p, 20)))),
                new ControlNode(p) { Type = ControlType.Leave },
                Do(p, Set(p, "sum", Int(p, 999))));
        }

        /// <summary>
        /// The expected values are those traced for Program; Invoke("a") then runs the tree again
        /// with the switch taking its "a" case.
        /// </summary>
        static void AssertRan(ObjectCommand p)
        {
            Assert.Equal(10, p.GetInt("sum"));
            Assert.Equal(0, p.GetInt("i"));
            Assert.Equal(new Vector3(2, 4, 6), p.GetVector3("v"));
            Assert.Equal("big", p.GetString("big"));
            Assert.Equal(20, p.GetInt("m"));
            Assert.Equal("other", p.GetVariable("word"));
            p.Invoke("a");
            Assert.Equal("A", p.GetString("word"));
        }

        [Fact]
        public void ProgramBuiltInTheSceneRunsOnStartAndOnInvoke()
        {
            var go = new GameObject("program");
            // The object is inactive while the tree is built, so nothing runs against a half-built
            // program.
            go.SetActive(false);
            var p = go.AddComponent<ObjectCommand>();
            p.UpdateMode = UpdateMode.Start;
            Program(p, new List<int> { 1, 2, 3 });
            go.SetActive(true);
            // Root reports valid once the object is active, before any step has run.
            Assert.True(p.Root.IsValid);
            // With UpdateMode.Start a single step runs the whole program once.
            PlayerLoop.Step();
            Assert.True(p.IsOnStart());
            AssertRan(p);
        }

        [Fact]
        public void ProgramSavedInItsRecordsRunsTheSameWhenRestored()
        {
            // The instance is made from a prefab, so its tree and variables come back from the
            // saved records and not from shared objects.
            var prefab = GameObject.CreatePrefab("program");
            var original = prefab.AddComponent<ObjectCommand>();
            original.UpdateMode = UpdateMode.Start;
            Program(original, new List<int> { 1, 2, 3 });

            var p = UnityEngine.Object.Instantiate(prefab).GetComponent<ObjectCommand>();
            // The copy holds its own tree; the eight variables and the three list items come
            // through the save.
            Assert.NotSame(original.Root, p.Root);
            Assert.Equal(8, p.Variables.Count);
            Assert.Equal(3, p.GetArrayCount("list"));
            PlayerLoop.Step();
            AssertRan(p);
        }

        [Fact]
        public void UpdateAndAnimationRunTheProgramWithTheirInput()
        {
            var go = new GameObject("program");
            go.SetActive(false);
            var p = go.AddComponent<ObjectCommand>();
            p.Variables = new Dictionary<string, DataNode>();
            p.AddVariable("t", DataType.Float);
            p.AddVariable("n", DataType.Integer);
            p.AddVariable("last", DataType.Float);
            p.Root = Block(p, Do(p, Set(p, "n", Op(p, OperatorType.Add, Get(p, "n"), Int(p, 1)))), Do(p, Set(p, "last", Get(p, "t"))));
            p.UpdateMode = UpdateMode.Update;
            go.SetActive(true);

            for (int i = 0; i < 3; i++) PlayerLoop.Step();
            Assert.Equal(3, p.GetInt("n"));
            Assert.True(p.IsOnUpdate());

            // Setting AnimationValue runs the tree once with t at 0.25: n goes to 4 and last
            // copies t.
            p.AnimationValue = 0.25f;
            Assert.Equal(4, p.GetInt("n"));
            Assert.Equal(0.25f, p.GetFloat("last"));
            Assert.Equal(0.25f, p.AnimationValue);

            // An entry point whose variable is missing or of another kind does nothing.
            p.Invoke(7);
            p.InvokeBool(true);
            Assert.Equal(4, p.GetInt("n"));
            // The double entry point does run the program, so n goes from 4 to 5.
            p.InvokeDouble(0.5);
            Assert.Equal(5, p.GetInt("n"));
        }

        [Fact]
        public void AnInvalidTreeIsNeverRun()
        {
            var go = new GameObject("program");
            go.SetActive(false);
            var p = go.AddComponent<ObjectCommand>();
            p.Variables = new Dictionary<string, DataNode>();
            p.AddVariable("n", DataType.Integer);
            // int + string has no operator, so the tree does not validate.
            p.Root = Do(p, Set(p, "n", Op(p, OperatorType.Add, Int(p, 1), Lit(p, DataType.String, "x"))));
            go.SetActive(true);
            // The tree fails validation once active, so Invoke leaves n at its default 0.
            Assert.False(p.Root.IsValid);
            p.Invoke();
            Assert.Equal(0, p.GetInt("n"));
        }

        [Fact]
        public void DefaultGettersRunTheProgramWhenAskedAndReturnValueOfTheirKind()
        {
            var go = new GameObject("program");
            go.SetActive(false);
            var p = go.AddComponent<ObjectCommand>();
            p.Variables = new Dictionary<string, DataNode>();
            p.AddVariable("invoke", DataType.Boolean);
            p.AddVariable("value", DataType.Float);
            p.Root = Do(p, Set(p, "value", Op(p, OperatorType.Add, Get(p, "value"), Lit(p, DataType.Float, 1.5f))));
            go.SetActive(true);

            // While "invoke" is false the getter returns value without running; once true, each
            // call runs once first, giving 1.5 and then 3.
            Assert.Equal(0f, p.GetDefaultFloatVariable());
            p.SetBool("invoke", true);
            Assert.Equal(1.5f, p.GetDefaultFloatVariable());
            Assert.Equal(3f, p.GetDefaultFloatVariable());
            // Another kind gives its default; the typed setters skip a mismatch.
            Assert.Equal(0, p.GetDefaultIntVariable());
            // SetString is skipped on the Float, and SetNumber narrows 2.9 to a float.
            p.SetString("value", "x");
            p.SetNumber("value", 2.9);
            Assert.Equal(2.9f, p.GetFloat("value"));
        }

        [Fact]
        public void ListParametersAndRenamedVariablesValidateAfresh()
        {
            var go = new GameObject("program");
            go.SetActive(false);
            var p = go.AddComponent<ObjectCommand>();
            p.Variables = new Dictionary<string, DataNode>();
            p.AddVariable("word", DataType.String);
            p.AddVariable("n", DataType.Integer);
            // Concat takes an IEnumerable<string>, so its one parameter is a data node whose List
            // holds the items; "a" and "b" join to "ab".
            var concat = Call(p, Lit(p, DataType.Type, typeof(string)), "System.String Concat(System.Collections.Generic.IEnumerable`1[System.String])", null);
            ((DataNode)concat.Parameters[0]).List.AddRange(new CommandNode[] { Lit(p, DataType.String, "a"), Lit(p, DataType.String, "b") });
            p.Root = Do(p, Set(p, "word", concat));
            go.SetActive(true);
            Assert.True(p.Root.IsValid);
            p.Invoke();
            Assert.Equal("ab", p.GetString("word"));

            // An int set node renamed to the string variable no longer validates.
            var set = Set(p, "n", Int(p, 1));
            // IsValid is set only by Validate, so a renamed node must be validated again before it
            // reflects its new variable.
            set.Validate();
            Assert.True(set.IsValid);
            set.Name = "word";
            set.Validate();
            Assert.False(set.IsValid);
        }

        [Fact]
        public void ListItemsAndSwitchCopiesTakeTheirOwnValues()
        {
            var go = new GameObject("program");
            go.SetActive(false);
            var p = go.AddComponent<ObjectCommand>();
            p.Variables = new Dictionary<string, DataNode>();
            p.AddVariable("list", DataType.IList);
            p.AddVariable("s", DataType.String);
            p.AddVariable("word", DataType.String);
            p.SetVariable("list", new List<object> { new Version(1, 0) });
            // SetIndexOfArray replaces the item at index 0 in place; the list keeps one item.
            p.SetIndexOfArray("list", 0, new Version(2, 0));
            Assert.Equal(new Version(2, 0), p.GetIndexOfArray("list", 0));

            var choose = new OperationNode(p).Default(OperationType.Switch);
            choose.Condition = Get(p, "s");
            choose.SwitchItems["default"] = Do(p, Set(p, "word", Lit(p, DataType.String, "A")));
            // The clone's "default" action is swapped for one writing "B", yet running the
            // original still writes "A", so the clone owns its SwitchItems.
            var copy = (OperationNode)choose.Clone();
            ((ActionNode)copy.SwitchItems["default"]).Action = Set(p, "word", Lit(p, DataType.String, "B"));
            p.Root = choose;
            go.SetActive(true);
            p.Invoke();
            Assert.Equal("A", p.GetString("word"));
        }

        [Fact]
        public void VectorsSavedUnderACommaCultureRestoreTheirFractions()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma, so the restored 1.5 shows the saved vector keeps
            // its fraction under that culture.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var prefab = GameObject.CreatePrefab("program");
                var original = prefab.AddComponent<ObjectCommand>();
                original.Variables = new Dictionary<string, DataNode>();
                original.AddVariable("v", DataType.Vector2);
                original.SetVariable("v", new Vector2(1.5f, 2f));
                var p = UnityEngine.Object.Instantiate(prefab).GetComponent<ObjectCommand>();
                Assert.Equal(new Vector2(1.5f, 2f), p.GetVector2("v"));
            }
            finally
            {
                // The culture is put back in finally so later cases run under the one they started
                // with.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
