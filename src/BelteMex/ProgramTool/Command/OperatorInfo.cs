/*
 * Describes one operator by its arity, label and accepted operand TypeCodes, each paired by
 * position with an implementation in BinaryOp or UnaryOp.
 */
using System;

namespace BelteMex.ProgramTool.Command
{
    public class OperatorInfo
    {
        public OperatorType Operator;
        public bool IsTwoParam;
        public int ParamCount;
        public Type ReturnType;
        public bool Overridable;
        public string Label;

        public TypeCode[] ValidParamType;
        public Func<object, object, object>[] BinaryOp;
        public Func<object, object>[] UnaryOp;

        public bool InstanceOp;
        public string OpName;


        public bool Contains(TypeCode code)
        {
            for (var i = 0; i < ValidParamType.Length; i++)
            {
                if (ValidParamType[i] == code)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the delegate at the index of the first matching TypeCode, so ValidParamType and
        /// BinaryOp must line up: codes [Int32, Single] select BinaryOp[1] for Single. Gives null
        /// when no code matches.
        /// </summary>
        public Func<object, object, object> GetBinary(TypeCode code)
        {
            for (var i = 0; i < ValidParamType.Length; i++)
            {
                if (ValidParamType[i] == code)
                    return BinaryOp[i];
            }
            return null;
        }

        public Func<object, object> GetUnary(TypeCode code)
        {
            for (var i = 0; i < ValidParamType.Length; i++)
            {
                if (ValidParamType[i] == code)
                    return UnaryOp[i];
            }
            return null;
        }

        /// <summary>
        /// Refuses registration on a two-operand operator, then copies the delegates into a new
        /// array so later changes to the caller's array don't reach it.
        /// </summary>
        internal void Reg1(params Func<object, object>[] func)
        {
            if (IsTwoParam)
                throw new Exception("Reg1");
            UnaryOp = new Func<object, object>[func.Length];
            Array.Copy(func, UnaryOp, func.Length);
        }
        internal void Reg2(params Func<object, object, object>[] func)
        {
            if (!IsTwoParam)
                throw new Exception("Reg2");
            BinaryOp = new Func<object, object, object>[func.Length];
            Array.Copy(func, BinaryOp, func.Length);
        }
    }
}
