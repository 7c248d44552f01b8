/*
 * Holds one serializable method argument whose kind is chosen by Type and whose value is packed
 * into a small set of shared slots. The Value property converts between a boxed object and those
 * slots. DataType gives the matching System.Type for uses such as building a parameter list.
 * ReductionDataType and GetDataType translate between System.Type and ArgType in opposite
 * directions, with StrValue carrying the assembly-qualified type name for the Object kind.
 */
using UnityEngine;
using System;
using BelteMex.PropertyDrawerLib.MethodEntry;


namespace BelteMex.PropertyDrawerLib
{
    [Serializable]
    public class MethodCommandArgument
    {
        public MethodCommandArgument()
        { }

        /// <summary>
        /// Type decides which slots are meaningful. IntValue serves Integer and Boolean, StrValue
        /// serves String (or holds a type name for Object), FloatValue to FloatValue4 serve Float,
        /// the vectors and Color, and ObjValue serves Object.
        /// </summary>
        public ArgType Type;
        public int IntValue;
        public string StrValue;
        public float FloatValue;
        public float FloatValue2;
        public float FloatValue3;
        public float FloatValue4;
        public UnityEngine.Object ObjValue;



        // 可以數值化的屬性請使用目前類別內實作的I/F，可以提高效能
        // 但是如果以下的屬性會增加序列化的數量，盡量避免序列化
        public bool FromFunctionReturn;
        /// <summary>
        /// Read by MethodCommand.Invoke in place of Value whenever FromFunctionReturn is true.
        /// </summary>
        public SingleReturnEntry FunctionReturn;

        /// <summary>
        /// Each check is an exact type match, so subclasses and other numeric types such as double
        /// fall through to Object. For example, typeof(double) returns Object and writes its
        /// assembly-qualified name into strVal. For the listed types, strVal is left untouched.
        /// </summary>
        public static ArgType ReductionDataType(System.Type type, ref string strVal)
        {
            if (type == typeof(string))
            {
                return ArgType.String;
            }

            if (type == typeof(int))
            {
                return ArgType.Integer;
            }

            if (type == typeof(bool))
            {
                return ArgType.Boolean;
            }

            if (type == typeof(float))
            {
                return ArgType.Float;
            }

            if (type == typeof(Vector2))
            {
                return ArgType.Vector2;
            }

            if (type == typeof(Vector3))
            {
                return ArgType.Vector3;
            }

            if (type == typeof(Color))
            {
                return ArgType.Color;
            }

            if (type == typeof(Vector4))
            {
                return ArgType.Vector4;
            }

            strVal = type.AssemblyQualifiedName;
            return ArgType.Object;
        }

        public static System.Type GetDataType(ArgType type, string strVal)
        {
            switch (type)
            {
                case ArgType.String:
                    return typeof(string);
                case ArgType.Integer:
                    return typeof(int);
                case ArgType.Boolean:
                    return typeof(bool);
                case ArgType.Float:
                    return typeof(float);
                case ArgType.Vector2:
                    return typeof(Vector2);
                case ArgType.Vector3:
                    return typeof(Vector3);
                case ArgType.Color:
                    return typeof(Color);
                case ArgType.Vector4:
                    return typeof(Vector4);
                case ArgType.Object:
                    // Relies on StrValue holding a name that Type.GetType can resolve; an
                    // unresolvable name yields null.
                    return System.Type.GetType(strVal);
            }

            // Reached only for an ArgType value outside the declared members.
            return null;
        }

        public System.Type DataType
        {
            get
            {
                // For the Object kind StrValue is read as a type name, so a plain string value in
                // it only makes sense for the String kind.
                return GetDataType(Type, StrValue);
            }
        }

        public object Value
        {
            set
            {
                // The casts unbox to the exact type, so the boxed value must match Type. A boxed
                // double given for Float, for example, throws InvalidCastException.
                switch (Type)
                {
                    case ArgType.Integer:
                        IntValue = (int)value;
                        break;
                    case ArgType.String:
                        StrValue = (string)value;
                        break;
                    case ArgType.Boolean:
                        // Booleans share IntValue, with true stored as 1 and false as 0. The
                        // getter treats any nonzero value as true.
                        if ((bool)value)
                        {
                            IntValue = 1;
                        }
                        else
                        {
                            IntValue = 0;
                        }
                        break;
                    case ArgType.Float:
                        FloatValue = (float)value;
                        break;
                    case ArgType.Vector2:
                        // Example: Vector2(3, 4) sets FloatValue to 3 and FloatValue2 to 4, while
                        // FloatValue3 and FloatValue4 keep whatever they held.
                        Vector2 tmp2 = (Vector2)value;
                        FloatValue = tmp2.x;
                        FloatValue2 = tmp2.y;
                        break;
                    case ArgType.Vector3:
                        Vector3 tmp3 = (Vector3)value;
                        FloatValue = tmp3.x;
                        FloatValue2 = tmp3.y;
                        FloatValue3 = tmp3.z;
                        break;
                    case ArgType.Color:
                        Color tmpC = (Color)value;
                        FloatValue = tmpC.r;
                        FloatValue2 = tmpC.g;
                        FloatValue3 = tmpC.b;
                        FloatValue4 = tmpC.a;
                        break;
                    case ArgType.Vector4:
                        Vector4 tmpC4 = (Vector4)value;
                        FloatValue = tmpC4.x;
                        FloatValue2 = tmpC4.y;
                        FloatValue3 = tmpC4.z;
                        FloatValue4 = tmpC4.w;
                        break;
                    case ArgType.Object:
                        // Uses as rather than a cast, so a value that is not a UnityEngine.Object
                        // is stored as null instead of throwing.
                        ObjValue = value as UnityEngine.Object;
                        break;
                }
            }

            get
            {
                switch (Type)
                {
                    case ArgType.Integer:
                        return IntValue;
                    case ArgType.String:
                        return StrValue;
                    case ArgType.Boolean:
                        return IntValue != 0;
                    case ArgType.Float:
                        return FloatValue;
                    case ArgType.Vector2:
                        return new Vector2(FloatValue, FloatValue2);
                    case ArgType.Vector3:
                        return new Vector3(FloatValue, FloatValue2, FloatValue3);
                    case ArgType.Color:
                        // Color and Vector4 read all four float slots, in the order r, g, b, a or
                        // x, y, z, w.
                        return new Color(FloatValue, FloatValue2, FloatValue3, FloatValue4);
                    case ArgType.Vector4:
                        return new Vector4(FloatValue, FloatValue2, FloatValue3, FloatValue4);
                    case ArgType.Object:
                        return ObjValue;
                    default:
                        return null;
                }
            }
        }
        
    }
}
