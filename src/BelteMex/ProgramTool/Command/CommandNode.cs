/*
 * Abstract base for nodes that evaluate to a value: each reports its RefType, computes an object
 * through Invoke and can clone itself.
 */
using System;

namespace BelteMex.ProgramTool.Command
{
    public abstract class CommandNode : BaseNode
    {
        public static readonly UnityEngine.Object Empty = new UnityEngine.Object();

        public CommandNode(ICommandProgram program)
            : base(program)
        {

        }

        public Type ReturnType;

        public abstract RefType NodeType { get; }

        public abstract object Invoke();

        public abstract CommandNode Clone();
    }
}
