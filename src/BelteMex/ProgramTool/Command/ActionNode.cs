/*
 * An ActionNode is a statement that holds one expression node: Invoke runs that expression and
 * ignores its result. Setting Action marks the node constructed and makes the next Validate check
 * it again, and Clone copies the whole expression tree under it.
 */
using System.Collections.Generic;

namespace BelteMex.ProgramTool.Command
{
    /// <summary>
    /// A statement that runs one expression and drops its value.
    /// </summary>
    public class ActionNode : StatementNode
    {
        private CommandNode action;

        public ActionNode(ICommandProgram program) : base(program)
        {
        }

        public CommandNode Action
        {
            get { return action; }
            set
            {
                action = value;
                // A new expression has not been checked yet, so this is cleared and the next
                // Validate marks the node again.
                validChecked = false;
                Construct();
            }
        }

        /// <summary>
        /// An action that does nothing: a method node bound to no method, which returns null.
        /// </summary>
        public ActionNode Default()
        {
            Action = new MethodNode(program).Default();
            return this;
        }

        public override void Invoke()
        {
            // Throws a NullReferenceException if neither Action nor Default has been set.
            action.Invoke();
        }

        public override void Validate()
        {
            base.Validate();
            // This node only needs to be constructed to be marked valid, once after each change of
            // Action; any deeper check is left to base.Validate.
            if (constructed && !validChecked)
            {
                valid = true;
                validChecked = true;
            }
        }

        public override IEnumerable<BaseNode> Children
        {
            get { yield return action; }
        }

        public override void Construct()
        {
            constructed = true;
        }

        public override StatementType NodeType
        {
            get { return StatementType.Action; }
        }

        public override StatementNode Clone()
        {
            ActionNode node = new ActionNode(program);
            node.constructed = true;
            node.validChecked = false;
            // The expression is cloned too, so the copy shares no nodes with this one; constructed
            // is set here directly instead of through Construct.
            node.action = action.Clone();
            return node;
        }
    }
}
