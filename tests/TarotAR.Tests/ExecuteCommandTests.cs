// ExecuteCommand: its rows, authored on a prefab as the inspector would and instantiated into the scene, run
// by Invoke in one call and by InvokeAnimation as a timed coroutine.
using BelteMex.ProgramTool;
using BelteMex.PropertyDrawerLib;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Row = BelteMex.ProgramTool.ExecuteCommand.Statement;
using RowType = BelteMex.ProgramTool.ExecuteCommand.StatementType;

namespace TarotAR.Tests
{
    public class ExecuteCommandTests
    {
        /// <summary>
        /// Each test reads the target's Calls to see what ran: Ping adds "ping", and Pair adds its
        /// number and string joined, as in "4th".
        /// </summary>
        readonly EntryTarget target;

        /// <summary>
        /// xUnit builds a new instance per test, so every test starts from a reset loop with a 1/60
        /// s fixed step and no real-time pacing.
        /// </summary>
        public ExecuteCommandTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.FixedDeltaTime = 1 / 60f;
            PlayerLoop.RealTimePacing = false;
            target = new GameObject("target").AddComponent<EntryTarget>();
        }

        /// <summary>
        /// Builds a MethodCommand the way the inspector would. The signature string has the form
        /// "ReturnType Name(ParamTypes)". Each argument's type is reduced by ReductionDataType,
        /// which writes a type name into StrValue through the ref, and only then is Value set. With
        /// no args the Arguments array is empty.
        /// </summary>
        static MethodCommand Cmd(Component on, string method, string signature, params object[] args)
        {
            var command = new MethodCommand { CurrentComponent = on, TargetMethod = method, MethodInfo = signature };
            command.Arguments = new MethodCommandArgument[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                string type = null;
                command.Arguments[i] = new MethodCommandArgument { Type = MethodCommandArgument.ReductionDataType(args[i].GetType(), ref type), StrValue = type };
                command.Arguments[i].Value = args[i];
            }
            return command;
        }

        /// <summary>The rows are made on a prefab's component; the scene gets an instance, whose rows the serializer fills.</summary>
        static ExecuteCommand Place(System.Func<ExecuteCommand, Row[]> rows)
        {
            var prefab = GameObject.CreatePrefab("commands");
            var command = prefab.AddComponent<ExecuteCommand>();
            command.Commands = rows(command);
            // The assertions read variables from the returned instance. Rows aimed at the prefab's
            // own component must therefore act on the instance once it is instantiated.
            return Object.Instantiate(prefab).GetComponent<ExecuteCommand>();
        }

        [Fact]
        public void InvokeRunsTheRowsInOrderWithBranchesLoopsAndJumps()
        {
            var text = new GameObject("text").AddComponent<Text>();
            // Traced through: sum = 2 + 3 = 5, and 5 > 4 sets big to "yes". Ping runs three times.
            // The If is false, so SecondAction's Line jump to "skipped" runs, and the labelled row
            // adds nothing to Calls. Then big equals "yes", so the text gets sum. Calls therefore
            // holds only the three pings.
            var command = Place(self => new[]
            {
                new Row { Type = RowType.Function, VariableToSave = "sum", MainAction = Cmd(self, "Add", "Single Add(Single, Single)", 2f, 3f) },
                new Row { Type = RowType.IfBigger, IfValue1 = Cmd(self, "GetF", "Single GetF(System.String)", "sum"), IfValue2 = Cmd(self, "Float", "Single Float(Single)", 4f),
                    MainAction = Cmd(self, "Set", "Void Set(System.String, System.String)", "big", "yes"),
                    SecondAction = Cmd(self, "Set", "Void Set(System.String, System.String)", "big", "no") },
                new Row { Type = RowType.ForLoop, Count = 3, MainAction = Cmd(target, "Ping", "Void Ping()") },
                new Row { Type = RowType.IfElse, If = new BelteMex.PropertyDrawerLib.MethodEntry.BooleanFunction { CurrentComponent = self, TargetMethod = "False" },
                    MainAction = Cmd(target, "Pair", "Void Pair(Int32, System.String)", 0, "if"),
                    SecondAction = Cmd(self, "Line", "Void Line(System.String)", "skipped") },
                new Row { Label = "skipped", Type = RowType.Action, MainAction = Cmd(target, "Pair", "Void Pair(Int32, System.String)", 1, "skipped") },
                new Row { Type = RowType.IfEqual, IfValue1 = Cmd(self, "GetS", "System.String GetS(System.String)", "big"), IfValue2 = Cmd(self, "String", "System.String String(System.String)", "yes"),
                    MainAction = Cmd(self, "SetTextFromVariable", "Void SetTextFromVariable(UnityEngine.UI.Text, System.String)", text, "sum"),
                    SecondAction = Cmd(target, "Pair", "Void Pair(Int32, System.String)", 2, "not equal") },
            });

            command.Invoke();
            Assert.Equal(5f, command.GetF("sum"));
            Assert.Equal("yes", command.GetS("big"));
            Assert.Equal(new[] { "ping", "ping", "ping" }, target.Calls);
            // The float 5 is written to the Text as "5".
            Assert.Equal("5", text.text);
        }

        [Fact]
        public void InvokeAnimationSpacesTheRowsByTheWaitTime()
        {
            var command = Place(self => new[]
            {
                new Row { Type = RowType.ForLoop, Count = 3, MainAction = Cmd(target, "Ping", "Void Ping()") },
                new Row { Type = RowType.Action, MainAction = Cmd(target, "Pair", "Void Pair(Int32, System.String)", 4, "th") },
            });
            // Rows and loop passes are spaced 0.1 s apart. That puts the pings at about 0, 0.1 and
            // 0.2 s and the Pair at about 0.3 s.
            command.LoopWaitTime = 0.1f;

            command.InvokeAnimation();
            Assert.True(command.IsAnimating);
            // The first ping runs inside the InvokeAnimation call itself, before any time passes.
            Assert.Single(target.Calls);
            PlayerLoop.RunFor(0.15f);
            // At 0.15 s only the second ping has come due.
            Assert.Equal(2, target.Calls.Count);
            PlayerLoop.RunFor(0.2f);
            // By 0.35 s every step, up to the Pair at about 0.3 s, has run.
            Assert.Equal(new[] { "ping", "ping", "ping", "4th" }, target.Calls);
            PlayerLoop.RunFor(0.2f);
            // The run still counts as animating until some time after its last row, and by 0.55 s
            // it has ended.
            Assert.False(command.IsAnimating);

            // A new call restarts the run; StopAnimation ends it.
            command.InvokeAnimation();
            command.InvokeAnimation();
            // Each of the two calls fires its first ping at once, taking 4 calls to 6. No more
            // pings follow while stopped.
            Assert.Equal(6, target.Calls.Count);
            command.StopAnimation();
            PlayerLoop.RunFor(0.5f);
            // After StopAnimation, 0.5 s passes with no further calls from the run that was under
            // way.
            Assert.Equal(6, target.Calls.Count);
        }

        [Fact]
        public void BothRunsBranchOnEqualVectorsAndOrderedRowsAlike()
        {
            MethodCommand Pair(int n, string s) => Cmd(target, "Pair", "Void Pair(Int32, System.String)", n, s);
            var command = Place(self => new[]
            {
                new Row { Type = RowType.IfEqual, IfValue1 = Cmd(self, "GetV3", "UnityEngine.Vector3 GetV3(System.String)", "a"),
                    IfValue2 = Cmd(self, "GetV3", "UnityEngine.Vector3 GetV3(System.String)", "b"), MainAction = Pair(1, "equal"), SecondAction = Pair(1, "differ") },
                new Row { Type = RowType.IfSmaller, IfValue1 = Cmd(self, "Float", "Single Float(Single)", 4f),
                    IfValue2 = Cmd(self, "Float", "Single Float(Single)", 5f), MainAction = Pair(2, "smaller"), SecondAction = Pair(2, "not smaller") },
            });
            // Two separate names hold equal vectors, so IfEqual compares values and takes
            // MainAction.
            command.Set("a", new Vector3(1, 2, 3));
            command.Set("b", new Vector3(1, 2, 3));

            command.Invoke();
            // 4 < 5, so IfSmaller takes its MainAction too.
            Assert.Equal(new[] { "1equal", "2smaller" }, target.Calls);
            target.Calls.Clear();
            command.InvokeAnimation();
            // Within 0.2 s of simulated time the timed run reaches the same two branches.
            PlayerLoop.RunFor(0.2f);
            Assert.Equal(new[] { "1equal", "2smaller" }, target.Calls);
        }
    }
}
