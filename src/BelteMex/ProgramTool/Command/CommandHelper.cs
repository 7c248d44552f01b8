/*
 * Serializable records that describe a command program as values linked by kind-and-index
 * references. Statement values cover actions, lists, control and branching operations, and command
 * values cover operators, method calls, literal data and variables. DataValue is the one type with
 * logic: it maps between runtime types and a DataType tag. It keeps a literal as text, or as a
 * UnityEngine.Object reference, and converts it on each read and write of Value.
 */
using System.Collections.Generic;
using System.Globalization;

namespace BelteMex.ProgramTool.Command
{
    [System.Serializable]
    public class VariableItem
    {
        public string Name;
        public CommandRef Data;
    }

    public class InvalidDataException : System.Exception
    {
        public InvalidDataException(string message)
            : base(message)
        {

        }
    }

    #region Base
    /// <summary>
    /// Points at another command value by its kind and integer index instead of holding the object,
    /// and carries the return type as a string.
    /// </summary>
    [System.Serializable]
    public class CommandRef
    {
        public RefType Type;
        public string ReturnType;
        public int Index;
    }

    /// <summary>
    /// Statement counterpart of CommandRef: a kind plus an index.
    /// </summary>
    [System.Serializable]
    public class StatementRef
    {
        public StatementType Type;
        public int Index;
    }

    [System.Serializable]
    public abstract class BaseValue
    {
        public int Index;
    }

    [System.Serializable]
    public abstract class BaseCommandValue : BaseValue
    {
        public string ReturnType;
    }

    [System.Serializable]
    public abstract class BaseStatementValue : BaseValue
    {
    }
    #endregion

    #region Statement

    [System.Serializable]
    public class ActionValue : BaseStatementValue
    {
        public CommandRef Action;
    }

    [System.Serializable]
    public class ControlValue : BaseStatementValue
    {
        public ControlType Type;
    }

    [System.Serializable]
    public class StatementListValue : BaseStatementValue
    {
        public StatementRef[] Actions;
    }

    /// <summary>
    /// One record carries several operation shapes beside the Type tag: a condition, main and else
    /// branches, switch cases and a foreach item name.
    /// </summary>
    [System.Serializable]
    public class OperationValue : BaseStatementValue
    {
        public OperationType Type;
        public CommandRef Condition;
        public StatementRef Actions;
        public StatementRef ElseActions;
        public SwitchItemValue[] SwitchItems;
        public string ForeachItemName;
    }

    [System.Serializable]
    public class SwitchItemValue
    {
        public string Key;
        public StatementRef Actions;
    }
    #endregion

    #region Command

    /// <summary>
    /// Holds three operand slots whatever the operator is.
    /// </summary>
    [System.Serializable]
    public class OperatorValue : BaseCommandValue
    {
        public OperatorType Operator;
        public CommandRef Item1;
        public CommandRef Item2;
        public CommandRef Item3;
    }


    /// <summary>
    /// Describes a call by the method's full name as a string, optional generic type names, a
    /// target reference and parameter references.
    /// </summary>
    [System.Serializable]
    public class MethodValue : BaseCommandValue
    {
        public bool Static;
        public string MethodFullName;
        public string[] GenericTypes;
        public CommandRef ObjectRef;
        public CommandRef[] ParametrRef;
    }

    [System.Serializable]
    public class ListValue
    {
        public CommandRef[] List;
    }

    /// <summary>
    /// Wraps a Type in its own struct so GetDataType can tell it apart (TypeObject) from a plain
    /// Type value (Type).
    /// </summary>
    public struct TypeObject
    {
        public System.Type Type;

        public TypeObject(System.Type type)
        {
            Type = type;
        }
    }

    [System.Serializable]
    public class DataValue : BaseCommandValue
    {
        /// <summary>
        /// typeof(object).GetType() yields the runtime class of Type instances, not System.Type
        /// itself; GetType returns it for DataType.Type.
        /// </summary>
        public static System.Type MonoType = typeof(object).GetType();

        /// <summary>
        /// Checks run in order and the first match wins. string is IEnumerable but matches String
        /// first, and the IEnumerable test comes last, so arrays and lists map to IList. Any
        /// UnityEngine.Object subclass, Enum subtype or Type subclass maps to its family tag, and
        /// anything else gives Unknown.
        /// </summary>
        public static DataType GetDataType(System.Type type)
        {
            if (type == typeof(string))
            {
                return DataType.String;
            }
            else if (type == typeof(int))
            {
                return DataType.Integer;
            }
            else if (type == typeof(bool))
            {
                return DataType.Boolean;
            }
            else if (type == typeof(float))
            {
                return DataType.Float;
            }
            else if (type == typeof(UnityEngine.Vector2))
            {
                return DataType.Vector2;
            }
            else if (type == typeof(UnityEngine.Vector3))
            {
                return DataType.Vector3;
            }
            else if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                return DataType.Object;
            }
            else if (type == typeof(UnityEngine.Color))
            {
                return DataType.Color;
            }
            else if (type == typeof(UnityEngine.Vector4))
            {
                return DataType.Vector4;
            }
            else if (typeof(System.Enum).IsAssignableFrom(type))
            {
                return DataType.Enum;
            }
            else if (type == typeof(double))
            {
                return DataType.Double;
            }
            else if (typeof(System.Type).IsAssignableFrom(type))
            {
                return DataType.Type;
            }
            else if (type == typeof(UnityEngine.Rect))
            {
                return DataType.Rect;
            }
            else if (type == typeof(TypeObject))
            {
                return DataType.TypeObject;
            }
            else if (typeof(System.Collections.IEnumerable).IsAssignableFrom(type))
            {
                return DataType.IList;
            }
            else
            {
                return DataType.Unknown;
            }
        }

        /// <summary>
        /// Inverse of GetDataType for fixed types. Object, Enum and IList can't be rebuilt from the
        /// tag alone, so they resolve the returnType name through Type.GetType, which gives null
        /// for a name it can't find. Unknown also falls through to null.
        /// </summary>
        public static System.Type GetType(DataType type, string returnType)
        {
            switch (type)
            {
                case DataType.Empty:
                    return typeof(object);
                case DataType.String:
                    return typeof(string);
                case DataType.Integer:
                    return typeof(int);
                case DataType.Boolean:
                    return typeof(bool);
                case DataType.Float:
                    return typeof(float);
                case DataType.Vector2:
                    return typeof(UnityEngine.Vector2);
                case DataType.Vector3:
                    return typeof(UnityEngine.Vector3);
                case DataType.Color:
                    return typeof(UnityEngine.Color);
                case DataType.Vector4:
                    return typeof(UnityEngine.Vector4);
                case DataType.Double:
                    return typeof(double);
                case DataType.Object:
                case DataType.Enum:
                case DataType.IList:
                    return System.Type.GetType(returnType);
                case DataType.Type:
                    return MonoType;
                case DataType.Rect:
                    return typeof(UnityEngine.Rect);
                case DataType.TypeObject:
                    return typeof(TypeObject);
            }
            return null;
        }

        /// <summary>
        /// Worked out again on each read from the current DataType and ReturnType, so changing
        /// either one changes the result.
        /// </summary>
        public System.Type Type
        {
            get
            {
                return GetType(DataType, ReturnType);
            }
        }

        /// <summary>
        /// Value branches on this tag in both getter and setter, so set it before assigning Value.
        /// </summary>
        public DataType DataType;
        /// <summary>
        /// Text form for every tag except Object (kept in ObjValue) and Empty or IList (nothing
        /// stored).
        /// </summary>
        public string StrValue;
        public UnityEngine.Object ObjValue;

        /// <summary>
        /// StrValue is parsed afresh on every read, so malformed text throws here rather than when
        /// it was assigned.
        /// </summary>
        public object Value
        {
            get
            {
                switch (DataType)
                {
                    case DataType.Empty:
                        return null;
                    // int, bool and float parse with the current culture, matching the setter's
                    // plain ToString for Integer and Float.
                    case DataType.Integer:
                        return int.Parse(StrValue);
                    case DataType.String:
                        return StrValue;
                    case DataType.Boolean:
                        return bool.Parse(StrValue);
                    case DataType.Float:
                        return float.Parse(StrValue);
                    case DataType.Vector2:
                        {
                            // Components are comma-separated: "1.5,2" gives (1.5, 2). Fewer parts
                            // than components throw an index error, and extra parts are ignored.
                            string[] s = StrValue.Split(',');
                            return new UnityEngine.Vector2(float.Parse(s[0], CultureInfo.InvariantCulture), float.Parse(s[1], CultureInfo.InvariantCulture));
                        }
                    case DataType.Vector3:
                        {
                            string[] s = StrValue.Split(',');
                            return new UnityEngine.Vector3(float.Parse(s[0], CultureInfo.InvariantCulture), float.Parse(s[1], CultureInfo.InvariantCulture), float.Parse(s[2], CultureInfo.InvariantCulture));
                        }
                    case DataType.Color:
                        {
                            string[] s = StrValue.Split(',');
                            return new UnityEngine.Color(float.Parse(s[0], CultureInfo.InvariantCulture), float.Parse(s[1], CultureInfo.InvariantCulture), float.Parse(s[2], CultureInfo.InvariantCulture), float.Parse(s[3], CultureInfo.InvariantCulture));
                        }
                    case DataType.Vector4:
                        {
                            string[] s = StrValue.Split(',');
                            return new UnityEngine.Vector4(float.Parse(s[0], CultureInfo.InvariantCulture), float.Parse(s[1], CultureInfo.InvariantCulture), float.Parse(s[2], CultureInfo.InvariantCulture), float.Parse(s[3], CultureInfo.InvariantCulture));
                        }
                    case DataType.Double:
                        return BelteMex.PropertyDrawerLib.PropertyDrawerMethodTool.ParseDouble(StrValue);
                    case DataType.Object:
                        return ObjValue;
                    // Relies on ReturnType holding the enum's assembly-qualified name, which the
                    // setter records. The stored text is then parsed against that type, e.g.
                    // "Left" back to its member.
                    case DataType.Enum:
                        return System.Enum.Parse(System.Type.GetType(ReturnType), StrValue);
                    // Type and TypeObject both store an assembly-qualified name, and a name that
                    // can't be resolved yields a null Type.
                    case DataType.Type:
                        return System.Type.GetType(StrValue);
                    case DataType.TypeObject:
                        return new TypeObject(System.Type.GetType(StrValue));
                    case DataType.Rect:
                        {
                            string[] s = StrValue.Split(',');
                            return new UnityEngine.Rect(float.Parse(s[0], CultureInfo.InvariantCulture), float.Parse(s[1], CultureInfo.InvariantCulture), float.Parse(s[2], CultureInfo.InvariantCulture), float.Parse(s[3], CultureInfo.InvariantCulture));
                        }
                    // The setter keeps nothing for IList, so reading gives null.
                    case DataType.IList:
                        return null;
                }
                return null;
            }
            // Casts value to the type the tag implies. A mismatched value, or null for a
            // value-type tag, throws, while String and Object use as and store null instead. Empty
            // and Unknown change nothing.
            set
            {
                switch (DataType)
                {
                    case DataType.Empty:
                        break;
                    case DataType.Integer:
                        StrValue = ((int)value).ToString();
                        break;
                    case DataType.String:
                        StrValue = value as string;
                        break;
                    case DataType.Boolean:
                        // Lowercase literals, which bool.Parse reads back.
                        StrValue = (bool)value ? "true" : "false";
                        break;
                    case DataType.Float:
                        StrValue = ((float)value).ToString();
                        break;
                    case DataType.Vector2:
                        {
                            UnityEngine.Vector2 vec = (UnityEngine.Vector2)value;
                            // Example: (1.5, 2) is stored as "1.5,2". The invariant culture keeps the
                            // decimal mark a dot, so it never collides with the separating comma.
                            StrValue = vec.x.ToString(CultureInfo.InvariantCulture) + "," + vec.y.ToString(CultureInfo.InvariantCulture);
                            break;
                        }
                    case DataType.Vector3:
                        {
                            UnityEngine.Vector3 vec = (UnityEngine.Vector3)value;
                            StrValue = vec.x.ToString(CultureInfo.InvariantCulture) + "," + vec.y.ToString(CultureInfo.InvariantCulture) + "," + vec.z.ToString(CultureInfo.InvariantCulture);
                            break;
                        }
                    case DataType.Color:
                        {
                            UnityEngine.Color vec = (UnityEngine.Color)value;
                            StrValue = vec.r.ToString(CultureInfo.InvariantCulture) + "," + vec.g.ToString(CultureInfo.InvariantCulture) + "," + vec.b.ToString(CultureInfo.InvariantCulture) + "," + vec.a.ToString(CultureInfo.InvariantCulture);
                            break;
                        }
                    case DataType.Vector4:
                        {
                            UnityEngine.Vector4 vec = (UnityEngine.Vector4)value;
                            StrValue = vec.x.ToString(CultureInfo.InvariantCulture) + "," + vec.y.ToString(CultureInfo.InvariantCulture) + "," + vec.z.ToString(CultureInfo.InvariantCulture) + "," + vec.w.ToString(CultureInfo.InvariantCulture);
                            break;
                        }
                    case DataType.Double:
                        StrValue = ((double)value).ToString();
                        break;
                    case DataType.Object:
                        ObjValue = value as UnityEngine.Object;
                        break;
                    // Also rewrites ReturnType so the getter can find the enum type again.
                    case DataType.Enum:
                        StrValue = value.ToString();
                        ReturnType = value.GetType().AssemblyQualifiedName;
                        break;
                    case DataType.Rect:
                        {
                            UnityEngine.Rect vec = (UnityEngine.Rect)value;
                            StrValue = vec.x.ToString(CultureInfo.InvariantCulture) + "," + vec.y.ToString(CultureInfo.InvariantCulture) + "," + vec.width.ToString(CultureInfo.InvariantCulture) + "," + vec.height.ToString(CultureInfo.InvariantCulture);
                            break;
                        }
                    case DataType.Type:
                        {
                            // A null Type is stored as object's name, so reading it back gives
                            // typeof(object), not null.
                            if (value == null)
                                StrValue = typeof(object).AssemblyQualifiedName;
                            else
                                StrValue = (value as System.Type).AssemblyQualifiedName;
                        }
                        break;
                    case DataType.TypeObject:
                        {
                            // A TypeObject whose Type is null throws here.
                            StrValue = (((TypeObject)value).Type.AssemblyQualifiedName);
                        }
                        break;
                }
            }
        }
    }

    [System.Serializable]
    public class VariableValue : BaseCommandValue
    {
        public string Name;
        public bool IsSet;
        public CommandRef ValueToSetRef;
    }

    #endregion
}
