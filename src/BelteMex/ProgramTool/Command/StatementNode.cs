/*
 * Abstract base for nodes run for effect: Invoke returns nothing, and each reports its
 * StatementType and clones itself.
 */
namespace BelteMex.ProgramTool.Command
{
    public abstract class StatementNode : BaseNode
    {
        public StatementNode(ICommandProgram program)
            : base(program)
        {

        }

        public abstract void Invoke();

        public abstract StatementType NodeType { get; }

        public abstract StatementNode Clone();
    }
}
