/*
 * Turns one control statement into one call on the program it runs in: Invoke maps Type to Break,
 * Continue or Leave, and a Type outside those three does nothing. The node has no children and is
 * marked constructed by its own constructor. Its first Validate after that sets it valid and
 * caches the result.
 */
using System.Collections.Generic;

namespace BelteMex.ProgramTool.Command
{
    /// <summary>
    /// break, continue or leave: raises the program's flag, which the enclosing blocks and loops
    /// read.
    /// </summary>
    public class ControlNode : StatementNode
    {
        public ControlType Type;

        public ControlNode(ICommandProgram program) : base(program)
        {
            Construct();
        }

        public override void Invoke()
        {
            switch (Type)
            {
                case ControlType.Break:
                    program.Break();
                    break;
                case ControlType.Continue:
                    program.Continue();
                    break;
                case ControlType.Leave:
                    program.Leave();
                    break;
            }
        }

        public override void Validate()
        {
            if (constructed && !validChecked)
            {
                valid = true;
                validChecked = true;
            }
        }

        public override IEnumerable<BaseNode> Children
        {
            get { yield break; }
        }

        public override void Construct()
        {
            constructed = true;
        }

        public override StatementType NodeType
        {
            get { return StatementType.Control; }
        }

        public override StatementNode Clone()
        {
            ControlNode node = new ControlNode(program);
            // Only Type is copied. The copy's constructor has already marked it constructed, so
            // its next Validate marks it valid.
            node.validChecked = false;
            node.Type = Type;
            return node;
        }
    }
}
