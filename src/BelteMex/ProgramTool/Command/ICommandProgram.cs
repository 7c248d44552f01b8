using System;

namespace BelteMex.ProgramTool.Command
{
    /// <summary>
    /// The program a node runs in: its variables, its local stacks and its break, continue and
    /// leave flags.
    /// </summary>
    public interface ICommandProgram
    {
        bool HasVariable(string name);
        DataType GetVariableType(string name);
        Type GetVariableSystemType(string name);
        object GetVariable(string name);
        void SetVariable(string name, object obj);

        void PushLocal(string name, object value);
        object PopLocal(string name);

        void Break();
        void Continue();
        void Leave();
        void ResumeBreak();
        void ResumeContinue();

        bool IsBreaking { get; }
        bool IsContinuing { get; }
        bool LeavingOrBreaking { get; }
        bool LeavingOrBreakingOrContinuing { get; }
    }
}
