using System;

namespace BelteMex.ProgramTool.Command
{
    /// <summary>
    /// Kind of a literal or a variable. The numbers up to SystemObject index DataNode's type table.
    /// </summary>
    public enum DataType
    {
        Empty = 0,
        Integer = 1,
        String = 2,
        Boolean = 3,
        Float = 4,
        Vector2 = 5,
        Vector3 = 6,
        Object = 7,
        Color = 8,
        Vector4 = 9,
        Double = 10,
        Type = 11,
        Enum = 12,
        IList = 13,
        Rect = 14,
        TypeObject = 15,
        SystemObject = 16,
        Unknown = -1
    }

    /// <summary>
    /// Kind of an expression node, and so the record list it is saved in.
    /// </summary>
    public enum RefType
    {
        Data,
        Operator,
        Method,
        Constructor,
        Variable
    }

    /// <summary>
    /// Kind of a statement node, and so the record list it is saved in.
    /// </summary>
    public enum StatementType
    {
        Action,
        Operation,
        StatementList,
        Control
    }

    public enum OperationType
    {
        If,
        IfElse,
        WhileLoop,
        DoWhile,
        ForEach,
        Switch
    }

    public enum ControlType
    {
        Break,
        Continue,
        Leave
    }

    public enum OperatorType
    {
        Add,
        Subtract,
        Multiply,
        Divide,
        Modulo,
        Negate,
        Not,
        And,
        Or,
        Equal,
        NotEqual,
        Greater,
        Less,
        GreaterEqual,
        LessEqual,
        Condition
    }

    /// <summary>
    /// The lifecycle events that run the program; they combine as bits.
    /// </summary>
    [Flags]
    public enum UpdateMode
    {
        None = 0,
        Start = 1,
        Update = 2,
        FixedUpdate = 4,
        LateUpdate = 8
    }

    /// <summary>
    /// Stands in for the enum type of an Enum literal until a real one is given.
    /// </summary>
    public enum UnknownEnum
    {
        None
    }
}
