/*
 * Runs a block's statements one after another and stops after the first one following which the
 * program reports leaving, breaking or continuing, so later statements are skipped. It is
 * constructed by its own constructor, and its first Validate after base.Validate marks it valid
 * and caches that. Children gives the statements in list order, and Clone copies each of them into
 * a new list.
 */
using System.Collections.Generic;

namespace BelteMex.ProgramTool.Command
{
    /// <summary>
    /// A block: its statements run in order until a break, continue or leave is raised.
    /// </summary>
    public class StatementListNode : StatementNode
    {
        public List<StatementNode> Statements = new List<StatementNode>();

        public StatementListNode(ICommandProgram program) : base(program)
        {
            Construct();
        }

        public override void Invoke()
        {
            // An empty list runs nothing and raises no flag.
            for (int i = 0; i < Statements.Count; i++)
            {
                Statements[i].Invoke();
                // The flag stays set, so the enclosing loop or block sees it too.
                if (program.LeavingOrBreakingOrContinuing)
                    break;
            }
        }

        public override void Validate()
        {
            base.Validate();
            if (constructed && !validChecked)
            {
                valid = true;
                validChecked = true;
            }
        }

        public override IEnumerable<BaseNode> Children
        {
            get
            {
                for (int i = 0; i < Statements.Count; i++)
                    yield return Statements[i];
            }
        }

        public override void Construct()
        {
            constructed = true;
        }

        public override StatementType NodeType
        {
            get { return StatementType.StatementList; }
        }

        public override StatementNode Clone()
        {
            StatementListNode node = new StatementListNode(program);
            node.validChecked = false;
            // The copy's list holds clones, not the original statements.
            for (int i = 0; i < Statements.Count; i++)
            {
                node.Statements.Add(Statements[i].Clone());
            }
            return node;
        }
    }
}
