// The method entries (ActionEntry, FunctionEntry, SingleReturnEntry, DynamicEntry), MethodCommand with its
// arguments, and PropertyDrawerMethodTool.ParseDouble.
using System;
using System.Collections.Generic;
using BelteMex.PropertyDrawerLib;
using BelteMex.PropertyDrawerLib.MethodEntry;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// A component whose methods either record their calls in Calls, one string per void call, or
    /// return values for the asserts to check.
    /// </summary>
    public class EntryTarget : MonoBehaviour
    {
        public readonly List<string> Calls = new List<string>();
        public void Ping() { Calls.Add("ping"); }
        public void Pair(int a, string b) { Calls.Add(a + b); }
        public int Twice(int a) { return a * 2; }
        public int Count() { return Calls.Count; }
        public string Echo(string s) { return "<" + s + ">"; }
        public string Join(string a, int b) { return a + b; }
        /// <summary>
        /// A generic method, used below to check how MethodCommand binds a generic type.
        /// </summary>
        public T First<T>(T a) { return a; }
    }

    public class MethodEntryTests
    {
        readonly EntryTarget target;

        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets a fresh target with an
        /// empty Calls list.
        /// </summary>
        public MethodEntryTests()
        {
            PlayerLoop.Reset();
            target = new GameObject("target").AddComponent<EntryTarget>();
        }

        [Fact]
        public void ActionAndFunctionEntriesCallTheMethodBoundByName()
        {
            // Each entry binds by CurrentComponent plus a method name. The type parameters on
            // ActionEntry<int, string> and FunctionEntry<int, int> match the parameter and return
            // types of Pair and Twice.
            var ping = new ActionEntry { CurrentComponent = target, TargetMethod = "Ping" };
            var pair = new ActionEntry<int, string> { CurrentComponent = target, TargetMethod = "Pair" };
            var twice = new FunctionEntry<int, int> { CurrentComponent = target, TargetMethod = "Twice" };
            ping.Invoke();
            pair.Invoke(3, "x");
            Assert.Equal(new[] { "ping", "3x" }, target.Calls);
            Assert.Equal(8, twice.Invoke(4));
            Assert.True(ping.IsEntrySet && twice.IsEntrySet);

            // UseGameObject binds the method on the component's GameObject.
            var active = new BooleanAction { CurrentComponent = target, TargetMethod = "SetActive", UseGameObject = true };
            // Binds GameObject.SetActive, so passing false deactivates the target's object, as
            // activeSelf shows.
            active.Invoke(false);
            Assert.False(target.gameObject.activeSelf);
        }

        [Fact]
        public void UnboundEntriesDoNothingAndReturnDefaults()
        {
            // An empty method name and a null component each leave an entry unbound. Invoking it
            // does nothing and does not throw.
            var none = new ActionEntry { CurrentComponent = target, TargetMethod = "" };
            var count = new IntegerFunction { CurrentComponent = null, TargetMethod = "Count" };
            none.Invoke();
            Assert.False(none.IsEntrySet);
            // The unbound integer function returns 0, and the empty Calls list shows no method
            // ran.
            Assert.Equal(0, count.Invoke());
            Assert.False(count.IsEntrySet);
            Assert.Empty(target.Calls);
        }

        [Fact]
        public void SingleReturnEntryReturnsTheBoundValueOrItsKindsDefault()
        {
            // One recorded call beforehand makes Count return 1.
            target.Ping();
            var count = new SingleReturnEntry { CurrentComponent = target, TargetMethod = "Count", ReturnType = ArgType.Integer };
            // WithInput passes Input, here "hi", as Echo's single argument.
            var echo = new SingleReturnEntry { CurrentComponent = target, TargetMethod = "Echo", ReturnType = ArgType.String, WithInput = true, Input = "hi" };
            Assert.Equal(1, count.Invoke());
            Assert.Equal("<hi>", echo.Invoke());
            var unbound = new SingleReturnEntry { CurrentComponent = target, TargetMethod = "", ReturnType = ArgType.String };
            // An unbound entry with a String return type gives "" and not null.
            Assert.Equal("", unbound.Invoke());
            Assert.False(unbound.IsEntrySet);
        }

        [Fact]
        public void DynamicEntryFindsItsMethodByNameOrSignature()
        {
            var pair = new DynamicEntry { CurrentComponent = target, TargetMethod = "Pair" };
            // MethodFeature names the method by signature: return type, name and parameter types,
            // in the form "Int32 Twice(Int32)".
            var twice = new DynamicEntry { CurrentComponent = target, MethodFeature = "Int32 Twice(Int32)" };
            var missing = new DynamicEntry { CurrentComponent = target, TargetMethod = "Nothing" };
            // Pair returns void, so Invoke gives null even though the call still records "5y".
            Assert.Null(pair.Invoke(5, "y"));
            Assert.Equal(new[] { "5y" }, target.Calls);
            Assert.Equal(14, twice.Invoke(7));
            Assert.Null(missing.Invoke());
            Assert.False(missing.IsEntrySet);
        }

        static MethodCommandArgument Arg(ArgType type, object value)
        {
            // Type is set in the initializer and Value afterwards, so Type is already in place
            // when Value is assigned.
            var a = new MethodCommandArgument { Type = type };
            a.Value = value;
            return a;
        }

        [Fact]
        public void MethodCommandCallsItsMethodWithStoredAndComputedArguments()
        {
            // MethodInfo carries the full signature with the return type. GenericTypes is empty
            // because Join is not generic.
            var join = new MethodCommand
            {
                CurrentComponent = target, TargetMethod = "Join", MethodInfo = "System.String Join(System.String, Int32)",
                GenericTypes = new string[0], Arguments = new[] { Arg(ArgType.String, "a"), Arg(ArgType.Integer, 5) }
            };
            Assert.Equal("a5", join.Invoke());

            // A computed argument is read at each call.
            join.Arguments[1].FromFunctionReturn = true;
            // The second argument now comes from Count. After one Ping, Count returns 1, so Join
            // receives ("a", 1) and returns "a1" where it returned "a5" before.
            join.Arguments[1].FunctionReturn = new SingleReturnEntry { CurrentComponent = target, TargetMethod = "Count", ReturnType = ArgType.Integer };
            target.Ping();
            Assert.Equal("a1", join.Invoke());

            // GenericTypes holds assembly-qualified type names. With IsGenericTypeMaked true, T
            // becomes Vector2 and First returns its argument unchanged.
            var first = new MethodCommand
            {
                CurrentComponent = target, TargetMethod = "First", MethodInfo = "T First[T](T)", IsGenericTypeMaked = true,
                GenericTypes = new[] { typeof(Vector2).AssemblyQualifiedName }, Arguments = new[] { Arg(ArgType.Vector2, new Vector2(1, 2)) }
            };
            Assert.Equal(new Vector2(1, 2), first.Invoke());
            // With the flag off, the same command gives null.
            first.IsGenericTypeMaked = false;
            Assert.Null(first.Invoke());
        }

        [Fact]
        public void ParseDoubleReadsEitherDecimalMark()
        {
            // Both a comma and the ٫ mark are read as the decimal point, and exponent notation
            // works. Text that is not a number gives 0.
            Assert.Equal(1.5, PropertyDrawerMethodTool.ParseDouble("1,5"));
            Assert.Equal(2.25, PropertyDrawerMethodTool.ParseDouble("2٫25"));
            Assert.Equal(-3e2, PropertyDrawerMethodTool.ParseDouble("-3e2"));
            Assert.Equal(0, PropertyDrawerMethodTool.ParseDouble("abc"));
        }
    }
}
