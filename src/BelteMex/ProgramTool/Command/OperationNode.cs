/*
 * Runs a flow-control statement chosen by OperationType: if, if-else, while, do-while, switch over
 * a string, and foreach. Default builds the child nodes the chosen operation needs, Validate
 * checks the Condition's return type, and Invoke evaluates Condition and runs the action
 * statements. Loops work with break, continue and leave through flags held by the program:
 * continue is cleared after each pass and break after the loop, while a leave stays set so
 * enclosing statements stop as well.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace BelteMex.ProgramTool.Command
{
    // 流程语句
    public class OperationNode : StatementNode
    {
        private OperationType operation;

        /// <summary>
        /// Boolean expression for if, if-else and the loops, a string for switch and a collection
        /// for foreach.
        /// </summary>
        public CommandNode Condition;            // for if
        public StatementNode Actions;			 // for
        public StatementNode ElseActions;        // for else

        /// <summary>
        /// Name of the local each foreach item is pushed under.
        /// </summary>
        public string ForeachItemName;
        /// <summary>
        /// Case statements keyed by the exact string the condition yields; the key "default"
        /// catches unmatched values.
        /// </summary>
        public Dictionary<string, StatementNode> SwitchItems = new Dictionary<string, StatementNode>();

        public OperationNode(ICommandProgram program) : base(program)
        {
        }

        /// <summary>
        /// Condition and Actions are kept when moving between if, if-else, while and do-while, and
        /// replaced when coming from foreach or switch, whose Condition is a method; e.g. If to
        /// WhileLoop keeps both, while Switch to If creates a false boolean literal. Foreach and
        /// switch always start over, switch empties its cases, and if-else always gets new else
        /// actions. An operation without a case returns without Construct.
        /// </summary>
        public OperationNode Default(OperationType operation)
        {
            OperationType oldOP = this.operation;
            this.operation = operation;
            switch (operation)
            {
                default:
                    return this;
                case OperationType.If:
                case OperationType.WhileLoop:
                case OperationType.DoWhile:
                    if (Condition == null || oldOP == OperationType.ForEach || oldOP == OperationType.Switch)
                        Condition = new DataNode(program).Default(DataType.Boolean);
                    if (Actions == null || oldOP == OperationType.ForEach || oldOP == OperationType.Switch)
                        Actions = new ActionNode(program).Default();
                    break;
                case OperationType.ForEach:
                    Condition = new MethodNode(program).Default();
                    Actions = new ActionNode(program).Default();
                    break;
                case OperationType.IfElse:
                    if (Condition == null || oldOP == OperationType.ForEach || oldOP == OperationType.Switch)
                        Condition = new DataNode(program).Default(DataType.Boolean);
                    if (Actions == null || oldOP == OperationType.ForEach || oldOP == OperationType.Switch)
                        Actions = new ActionNode(program).Default();
                    ElseActions = new ActionNode(program).Default();
                    break;
                case OperationType.Switch:
                    Condition = new MethodNode(program).Default();
                    SwitchItems.Clear();
                    break;
            }
            Construct();
            return this;
        }

        /// <summary>
        /// Changes only the operation; unlike Default, no child node is created, so the existing
        /// children must already fit.
        /// </summary>
        public OperationType Operation
        {
            get { return operation; }
            set
            {
                if (operation != value || !constructed)
                {
                    operation = value;
                    Construct();
                }
            }
        }

        public override void Invoke()
        {
            switch (Operation)
            {
                case OperationType.If:
                    {
                        // The condition must return a boxed bool; anything else throws on the
                        // cast.
                        bool condition = (bool)Condition.Invoke();
                        if (condition)
                        {
                            Actions.Invoke();
                        }
                        break;
                    }
                case OperationType.IfElse:
                    {

                        bool condition = (bool)Condition.Invoke();
                        if (condition)
                        {
                            Actions.Invoke();
                        }
                        else
                        {
                            ElseActions.Invoke();
                        }
                        break;
                    }
                case OperationType.WhileLoop:
                    {
                        // The flag is tested before the condition, so a break or leave exits the
                        // loop without running the condition again.
                        while (!program.LeavingOrBreaking && (bool)Condition.Invoke())
                        {
                            Actions.Invoke();
                            // Continue ends only the current pass, so its flag is cleared before
                            // the next condition check.
                            if (program.IsContinuing)
                                program.ResumeContinue();
                        }
                        // Break is consumed by this loop; a leave is not cleared and passes on to
                        // outer statements.
                        if (program.IsBreaking)
                            program.ResumeBreak();
                        break;
                    }
                case OperationType.DoWhile:
                    {
                        // The body runs once before the condition is first evaluated.
                        do
                        {
                            Actions.Invoke();
                            if (program.IsContinuing)
                                program.ResumeContinue();
                        } while (!program.LeavingOrBreaking && (bool)Condition.Invoke());
                        if (program.IsBreaking)
                            program.ResumeBreak();
                        break;
                    }
                case OperationType.Switch:
                    {
                        // Matching is exact and case-sensitive with no fall-through; a null key
                        // throws from TryGetValue, and a key with no entry and no "default" runs
                        // nothing.
                        string key = (string)Condition.Invoke();
                        StatementNode actions;
                        if (SwitchItems.TryGetValue(key, out actions))
                        {
                            actions.Invoke();
                        }
                        else
                        {
                            if (SwitchItems.TryGetValue("default", out actions))
                            {
                                actions.Invoke();
                            }
                        }
                        break;
                    }
                case OperationType.ForEach:
                    {
                        // A null collection throws at the foreach.
                        IEnumerable items = (IEnumerable)Condition.Invoke();
                        foreach (object o in items)
                        {
                            // Each item is pushed under the same name and popped after the body,
                            // so the local exists only during the body; the pop comes before the
                            // break check to keep pushes and pops balanced.
                            program.PushLocal(ForeachItemName, o);
                            
                            Actions.Invoke();
                            
                            program.PopLocal(ForeachItemName);
                            
                            if (program.IsContinuing)
                                program.ResumeContinue();
                            if (program.LeavingOrBreaking)
                                break;
                        }

                        if (program.IsBreaking)
                            program.ResumeBreak();
                        break;
                    }
            }
        }

        /// <summary>
        /// Only the Condition's type is checked here, and exactly: a condition returning object
        /// fails for if and loops. A fresh foreach or switch has a MethodNode with ReturnType
        /// object, so it stays invalid until a method returning a collection or a string is bound.
        /// </summary>
        public override void Validate()
        {
            base.Validate();
            if (constructed && !validChecked)
            {
                bool valid = true;
                switch (Operation)
                {
                    case OperationType.If:
                    case OperationType.IfElse:
                    case OperationType.WhileLoop:
                    case OperationType.DoWhile:
                        if (Condition.ReturnType != typeof(bool))
                            valid = false;
                        break;
                    case OperationType.Switch:
                        if (Condition.ReturnType != typeof(string))
                            valid = false;
                        break;
                    case OperationType.ForEach:
                        if (!typeof(IEnumerable).IsAssignableFrom(Condition.ReturnType))
                            valid = false;
                        break;
                }

                if (!valid)
                {
                    this.valid = false;
                }
                else
                {
                    this.valid = true;
                }
                validChecked = true;
            }
        }

        public override IEnumerable<BaseNode> Children
        {
            get
            {
                // Switch cases follow the dictionary's enumeration order.
                switch (Operation)
                {
                    case OperationType.If:
                    case OperationType.WhileLoop:
                    case OperationType.DoWhile:
                        yield return Condition;
                        yield return Actions;
                        break;
                    case OperationType.IfElse:
                        yield return Condition;
                        yield return Actions;
                        yield return ElseActions;
                        break;
                    case OperationType.Switch:
                        yield return Condition;
                        foreach (StatementNode node in SwitchItems.Values)
                            yield return node;
                        break;
                    case OperationType.ForEach:
                        yield return Condition;
                        yield return Actions;
                        break;
                }
            }
        }

        public override void Construct()
        {
            constructed = true;
        }

        public override StatementType NodeType
        {
            get { return StatementType.Operation; }
        }

        /// <summary>
        /// Condition is always cloned, Actions whenever present, ElseActions only for if-else and
        /// the item name only for foreach.
        /// </summary>
        public override StatementNode Clone()
        {
            OperationNode node = new OperationNode(program);
            node.constructed = true;
            node.validChecked = false;
            node.operation = operation;
            node.Condition = Condition.Clone(); 
            if (Actions != null)
                node.Actions = Actions.Clone();
            if (ElseActions != null && operation == OperationType.IfElse)
                node.ElseActions = ElseActions.Clone();
            if (operation == OperationType.Switch)
            {
                foreach (KeyValuePair<string, StatementNode> kv in SwitchItems)
                {
                    // Each case is cloned, so editing a case in one node leaves the other as it is.
                    node.SwitchItems.Add(kv.Key, kv.Value.Clone());
                }
            }
            if (operation == OperationType.ForEach)
            {
                node.ForeachItemName = ForeachItemName;
            }
            return node;
        }


    }
}
