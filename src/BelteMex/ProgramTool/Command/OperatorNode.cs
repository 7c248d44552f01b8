/*
 * Evaluates one operator over one, two or three child command nodes. A static table, filled once,
 * maps each OperatorType to its label, operand count, result type, accepted type codes and the
 * lambdas for them. Setting Operator points the node at its table entry and clears the validation
 * cache. SelfValidate, reached from Validate or called directly, then binds a table lambda, a
 * static operator method found by reflection, or an Equals comparison, and sets ReturnType. Invoke
 * only calls what that binding left, so a node must be validated after its operator and operands
 * are set and before it runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BelteMex.ProgramTool.Command
{
    /// <summary>
    /// An operator on one, two or three operands. Operands of one primitive type use the functions
    /// of the OperatorInfo table; other types use their own operator method (OpName) where the
    /// operator is Overridable. Condition is the ternary "Item1 ? Item2 : Item3".
    /// </summary>
    public class OperatorNode : CommandNode
    {
        /// <summary>
        /// Shared by every node and written only by the static constructor; a second entry for the
        /// same OperatorType would make Dictionary.Add throw there.
        /// </summary>
        private static readonly Dictionary<OperatorType, OperatorInfo> infos = new Dictionary<OperatorType, OperatorInfo>();

        static OperatorNode()
        {
            TypeCode[] numbers = { TypeCode.Int32, TypeCode.Single, TypeCode.Double };
            // The lambdas after each entry are written in the same order as its type codes: int,
            // float, double, and for Add also string concatenation.
            Info(OperatorType.Add, "+", "op_Addition", 2, null, TypeCode.Int32, TypeCode.Single, TypeCode.Double, TypeCode.String)
                .Reg2((a, b) => (int)a + (int)b, (a, b) => (float)a + (float)b, (a, b) => (double)a + (double)b, (a, b) => (string)a + (string)b);
            Info(OperatorType.Subtract, "-", "op_Subtraction", 2, null, numbers)
                .Reg2((a, b) => (int)a - (int)b, (a, b) => (float)a - (float)b, (a, b) => (double)a - (double)b);
            Info(OperatorType.Multiply, "*", "op_Multiply", 2, null, numbers)
                .Reg2((a, b) => (int)a * (int)b, (a, b) => (float)a * (float)b, (a, b) => (double)a * (double)b);
            Info(OperatorType.Divide, "/", "op_Division", 2, null, numbers)
                .Reg2((a, b) => (int)a / (int)b, (a, b) => (float)a / (float)b, (a, b) => (double)a / (double)b);
            Info(OperatorType.Modulo, "%", "op_Modulus", 2, null, numbers)
                .Reg2((a, b) => (int)a % (int)b, (a, b) => (float)a % (float)b, (a, b) => (double)a % (double)b);
            Info(OperatorType.Negate, "-", "op_UnaryNegation", 1, null, numbers)
                .Reg1(a => -(int)a, a => -(float)a, a => -(double)a);
            // Not, And and Or have no operator method name, so only two bool operands match the
            // table and no operator method is searched for them.
            Info(OperatorType.Not, "!", null, 1, typeof(bool), TypeCode.Boolean).Reg1(a => !(bool)a);
            Info(OperatorType.And, "&&", null, 2, typeof(bool), TypeCode.Boolean).Reg2((a, b) => (bool)a && (bool)b);
            Info(OperatorType.Or, "||", null, 2, typeof(bool), TypeCode.Boolean).Reg2((a, b) => (bool)a || (bool)b);
            // Equal and NotEqual list no type codes. SelfValidate compares with an op_Equality or
            // op_Inequality method when the operand types declare one, and otherwise through
            // object.Equals.
            Info(OperatorType.Equal, "==", "op_Equality", 2, typeof(bool)).InstanceOp = true;
            Info(OperatorType.NotEqual, "!=", "op_Inequality", 2, typeof(bool)).InstanceOp = true;
            Info(OperatorType.Greater, ">", "op_GreaterThan", 2, typeof(bool), numbers)
                .Reg2((a, b) => (int)a > (int)b, (a, b) => (float)a > (float)b, (a, b) => (double)a > (double)b);
            Info(OperatorType.Less, "<", "op_LessThan", 2, typeof(bool), numbers)
                .Reg2((a, b) => (int)a < (int)b, (a, b) => (float)a < (float)b, (a, b) => (double)a < (double)b);
            Info(OperatorType.GreaterEqual, ">=", "op_GreaterThanOrEqual", 2, typeof(bool), numbers)
                .Reg2((a, b) => (int)a >= (int)b, (a, b) => (float)a >= (float)b, (a, b) => (double)a >= (double)b);
            Info(OperatorType.LessEqual, "<=", "op_LessThanOrEqual", 2, typeof(bool), numbers)
                .Reg2((a, b) => (int)a <= (int)b, (a, b) => (float)a <= (float)b, (a, b) => (double)a <= (double)b);
            Info(OperatorType.Condition, "?:", null, 3, null);
        }

        /// <summary>
        /// A null returnType means the operator gives the type of its operands.
        /// </summary>
        private static OperatorInfo Info(OperatorType op, string label, string opName, int paramCount, Type returnType, params TypeCode[] codes)
        {
            // IsTwoParam is true for both two and three operands, so the ternary also reports it;
            // Overridable follows only from having an operator method name.
            OperatorInfo info = new OperatorInfo();
            info.Operator = op;
            info.Label = label;
            info.OpName = opName;
            info.Overridable = opName != null;
            info.ParamCount = paramCount;
            info.IsTwoParam = paramCount > 1;
            info.ReturnType = returnType;
            info.ValidParamType = codes;
            infos.Add(op, info);
            return info;
        }

        /// <summary>
        /// info is the shared table entry. SelfValidate sets at most one of binary, unary and
        /// overload, and none of them for the ternary.
        /// </summary>
        private OperatorInfo info;
        private Func<object, object, object> binary;
        private Func<object, object> unary;
        private MethodInfo overload;

        public CommandNode Item1;
        public CommandNode Item2;
        public CommandNode Item3;

        public OperatorNode(ICommandProgram program) : base(program)
        {
            // A new node starts as Add but is not constructed, so Validate skips SelfValidate
            // until Operator is set or Construct is called.
            info = infos[OperatorType.Add];
            ReturnType = typeof(object);
        }

        public OperatorType Operator
        {
            get { return info.Operator; }
            set
            {
                info = infos[value];
                validChecked = false;
                // With validChecked cleared, the next Validate binds again for the new operator.
                Construct();
            }
        }

        /// <summary>
        /// True when Item2 is used: for the two-operand operators and the ternary one.
        /// </summary>
        public bool IsTwoParam
        {
            get { return info.IsTwoParam; }
        }

        public int ParamCount
        {
            get { return info.ParamCount; }
        }

        public override object Invoke()
        {
            // For the ternary only the chosen branch runs; Item1's result is cast to bool, so a
            // value of any other type throws InvalidCastException.
            if (info.ParamCount == 3)
                return (bool)Item1.Invoke() ? Item2.Invoke() : Item3.Invoke();

            object a = Item1.Invoke();
            // A unary operator calls its table lambda if one was bound, otherwise the static
            // operator method with a null target.
            if (!info.IsTwoParam)
                return unary != null ? unary(a) : overload.Invoke(null, new object[] { a });

            // And and Or leave the second operand unrun once the first decides.
            if (info.Operator == OperatorType.And && !(bool)a)
                return false;
            if (info.Operator == OperatorType.Or && (bool)a)
                return true;

            object b = Item2.Invoke();
            // binary holds either a table lambda or the Equals fallback; for Add on ints 2 and 3
            // it returns a boxed 5.
            if (binary != null)
                return binary(a, b);
            return overload.Invoke(null, new object[] { a, b });
        }

        /// <summary>
        /// Picks the function for the operands' return types and sets ReturnType; the node is invalid
        /// when no function takes them. A forced check runs even when the result is cached.
        /// </summary>
        public void SelfValidate(bool force)
        {
            if (validChecked && !force)
                return;

            // The binding is cleared and the node assumed invalid first, so a check that matches
            // nothing leaves ReturnType as object and keeps no function from an earlier operator.
            binary = null;
            unary = null;
            overload = null;
            ReturnType = typeof(object);
            valid = false;

            if (info.ParamCount == 3)
            {
                if (Item1.ReturnType == typeof(bool))
                {
                    // Item2 is tried first, so equal types give Item2's type. With Item2 object
                    // and Item3 string the result is object, while int and float branches match
                    // neither way and stay invalid.
                    if (Item2.ReturnType.IsAssignableFrom(Item3.ReturnType))
                    {
                        ReturnType = Item2.ReturnType;
                        valid = true;
                    }
                    else if (Item3.ReturnType.IsAssignableFrom(Item2.ReturnType))
                    {
                        ReturnType = Item3.ReturnType;
                        valid = true;
                    }
                }
            }
            else
            {
                Type t1 = Item1.ReturnType;
                Type t2 = info.IsTwoParam ? Item2.ReturnType : null;
                TypeCode code = Type.GetTypeCode(t1);

                // The table path needs a type code other than Object and both operands of exactly
                // the same type. Two floats under Multiply bind the float lambda. An int and a
                // float fail here, and since neither type declares op_Multiply as a method, the
                // node is left invalid.
                if (code != TypeCode.Object && (t2 == null || t2 == t1) && info.Contains(code))
                {
                    if (info.IsTwoParam)
                        binary = info.GetBinary(code);
                    else
                        unary = info.GetUnary(code);
                    // Comparisons give bool and arithmetic keeps the operand type: Greater on two
                    // doubles gives bool, Multiply on two floats gives float.
                    ReturnType = info.ReturnType ?? t1;
                    valid = true;
                }
                else if (info.Overridable && (overload = FindOperator(t1, t2)) != null)
                {
                    ReturnType = overload.ReturnType;
                    valid = true;
                }
                else if (info.InstanceOp)
                {
                    if (info.Operator == OperatorType.NotEqual)
                        binary = (a, b) => !Equals(a, b);
                    else
                        binary = (a, b) => Equals(a, b);
                    ReturnType = typeof(bool);
                    valid = true;
                }
            }
            // The cache covers failed checks too, so an invalid node stays invalid until a forced
            // check or a new Operator.
            validChecked = true;
        }

        /// <summary>
        /// The operator method that the first operand's type, or else the second's, declares for
        /// these operand types.
        /// </summary>
        private MethodInfo FindOperator(Type t1, Type t2)
        {
            // The search wants exact parameter types, first on the left operand's type and then on
            // the right's, so an operator declared only by the second type still binds.
            // FlattenHierarchy also admits public static operators inherited from base classes.
            Type[] types = t2 == null ? new Type[] { t1 } : new Type[] { t1, t2 };
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            MethodInfo m = t1.GetMethod(info.OpName, flags, null, types, null);
            if (m == null && t2 != null)
                m = t2.GetMethod(info.OpName, flags, null, types, null);
            return m;
        }

        public override void Validate()
        {
            base.Validate();
            // SelfValidate runs after base.Validate, and only once the node is constructed and not
            // already checked.
            if (constructed && !validChecked)
                SelfValidate(false);
        }

        public override IEnumerable<BaseNode> Children
        {
            get
            {
                // Item2 is yielded for the ternary too, because IsTwoParam covers three operands.
                yield return Item1;
                if (info.IsTwoParam)
                    yield return Item2;
                if (info.ParamCount == 3)
                    yield return Item3;
            }
        }

        public override void Construct()
        {
            constructed = true;
        }

        public override RefType NodeType
        {
            get { return RefType.Operator; }
        }

        public override CommandNode Clone()
        {
            OperatorNode node = new OperatorNode(program);
            // The copy shares the table entry and deep-clones its used items but none of the
            // binding. With validChecked false it must be validated again before Invoke;
            // ReturnType is carried over in the meantime.
            node.constructed = true;
            node.validChecked = false;
            node.info = info;
            node.ReturnType = ReturnType;
            node.Item1 = Item1.Clone();
            if (info.IsTwoParam)
                node.Item2 = Item2.Clone();
            if (info.ParamCount == 3)
                node.Item3 = Item3.Clone();
            return node;
        }
    }
}
