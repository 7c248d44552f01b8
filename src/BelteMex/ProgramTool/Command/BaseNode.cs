/*
 * Abstract base for program-tree nodes that keep their owning program and a cached validity
 * result. Validate walks constructed children depth-first, and ResetValidCheck clears the cached
 * flag down the same tree, so a reset should come before a fresh validation pass.
 */
using System.Collections.Generic;

namespace BelteMex.ProgramTool.Command
{
    public abstract class BaseNode
    {
        protected bool constructed;
        protected bool valid;
        protected bool validChecked;
        protected ICommandProgram program;

        public BaseNode(ICommandProgram program)
        {
            this.program = program;
        }

        public int SerializeIndex;

        public abstract void Construct();

        public abstract IEnumerable<BaseNode> Children { get; }

        public ICommandProgram Program
        {
            get
            {
                return program;
            }
        }

        /// <summary>
        /// Recursion stops at nodes that are not yet constructed, since their Children may not be
        /// ready. Null children are skipped.
        /// </summary>
        public void ResetValidCheck()
        {
            validChecked = false;
            if (constructed)
            {
                foreach (var i in Children)
                {
                    if (i != null)
                        i.ResetValidCheck();
                }
            }
        }

        /// <summary>
        /// Every child is validated before this node decides, and a null child counts as invalid.
        /// The base only marks this node invalid and checked when a child fails; otherwise valid
        /// and validChecked stay as they were.
        /// </summary>
        public virtual void Validate()
        {
            if (constructed)
            {
                var hasInvalidChild = false;
                foreach (var i in Children)
                {
                    if (i != null)
                    {
                        i.Validate();
                        if (!i.IsValid)
                            hasInvalidChild = true;
                    }
                    else
                        hasInvalidChild = true;
                }
                if (hasInvalidChild)
                {
                    valid = false;
                    validChecked = true;
                }
            }
        }

        public bool IsValid
        {
            get
            {
                return valid;
            }
        }

        public bool ValidChecked
        {
            get
            {
                return validChecked;
            }
        }

        public bool Constructed
        {
            get
            {
                return constructed;
            }
        }
    }
}
