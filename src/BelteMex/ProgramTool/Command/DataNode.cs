/*
 * Holds one literal value of a DataType, or a list of child nodes, as a command node whose
 * ReturnType follows the stored value. A node is set up through one of the Default methods, the
 * DataType property or the Value setter; each of these casts or stores the value for the current
 * dataType, sets ReturnType and marks the node constructed. Validate then checks that value,
 * dataType and ReturnType agree and, for lists, works out listType, which Invoke needs in order to
 * build the collection. Invoke returns the stored value, or for a list evaluates every child node
 * in order and packs the results into a new array or list.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace BelteMex.ProgramTool.Command
{
    public class DataNode : CommandNode
    {
        /// <summary>
        /// Selects which cast the Value setter applies, which ReturnType it sets and which branch
        /// of Validate and Invoke judges the node.
        /// </summary>
        private DataType dataType;
        private object _value;
        /// <summary>
        /// Set only by the list defaults and Clone; Invoke, Children and the array accessors read
        /// it only when dataType is IList.
        /// </summary>
        private List<CommandNode> list;
        /// <summary>
        /// Kind of collection Invoke builds for a list; it is computed from ReturnType in Validate
        /// and stays Unknown until then, in which case Invoke of a list returns null.
        /// </summary>
        private ListType listType;

        public DataNode(ICommandProgram program)
            : base(program)
        {
            
        }

        /// <summary>
        /// Collection shapes GetListType recognises; each known shape has its own branch in Invoke.
        /// </summary>
        public enum ListType
        {
            Unknown,
            Array,
            List,
            IEnumerable_T,
            IEnumerable
        }

        /// <summary>
        /// Base type for each DataType, indexed by the enum's integer value in the order given
        /// beside each entry. Validate requires ReturnType to be assignable to the entry, and
        /// MapType returns it.
        /// </summary>
        private static readonly Type[] mapType = {
			typeof( object ),	// DataType.Empty = 0,
			typeof( int ),	// DataType.Integer = 1,
			typeof( string ),	// DataType.String = 2,
			typeof( bool ),	// DataType.Boolean = 3,
			typeof( float ),	// DataType.Float = 4,
			typeof( Vector2 ),	// DataType.Vector2 = 5,
			typeof( Vector3 ),	// DataType.Vector3 = 6,
			typeof( UnityEngine.Object ),	// DataType.Object = 7,
			typeof( Color ),	// DataType.Color = 8,
			typeof( Vector4 ),	// DataType.Vector4 = 9,
			typeof( double ),	// DataType.Double = 10,
			DataValue.MonoType,	// DataType.Type = 11,
			typeof( Enum ),	// DataType.Enum = 12,
			typeof( IEnumerable ),	// DataType.IList = 13,
			typeof( Rect ),	// DataType.Rect = 14,
			typeof( TypeObject ),	// DataType.TypeObject = 15,
			typeof( System.Object ),	//DataType.SystemObject = 16,
		};
        
        /// <summary>
        /// Stores the value 0 of enumType, even if enumType defines no member with that value, and
        /// the Value setter makes enumType the ReturnType.
        /// </summary>
        public DataNode DefaultEnum(Type enumType)
        {
            dataType = DataType.Enum;
            Value = Enum.ToObject(enumType, 0);
            return this;
        }
        /// <summary>
        /// Makes the node an empty list whose collection type is listType, e.g. int[] or
        /// List&lt;string&gt;; the Value setter is bypassed because it throws for IList.
        /// </summary>
        public DataNode DefaultList(Type listType)
        {
            dataType = DataType.IList;
            ReturnType = listType;
            list = new List<CommandNode>();
            Construct();
            return this;
        }

        /// <summary>
        /// A null type falls back to object, so the stored Type is never null here.
        /// </summary>
        public DataNode DefaultType(Type type)
        {
            dataType = DataType.Type;
            if (type == null)
                type = typeof(object);
            Value = type;
            return this;
        }

        /// <summary>
        /// Stores obj unconverted and takes ReturnType from its runtime type, e.g. a boxed long
        /// gives ReturnType long.
        /// </summary>
        public DataNode DefaultSystemObject(object obj)
        {
            dataType = DataType.SystemObject;
            // Writes _value directly; the Value setter would leave ReturnType, which is set below.
            _value = obj;
            if (obj != null)
                ReturnType = obj.GetType();
            else
                ReturnType = typeof(object);
            Construct();
            return this;
        }
        /// <summary>
        /// Declares the expected type without a value; with _value null, Validate marks the node
        /// invalid until a non-null value of exactly objType is stored.
        /// </summary>
        public DataNode DefaultSystemObject(Type objType)
        {
            dataType = DataType.SystemObject;
            _value = null;
            ReturnType = objType;
            Construct();
            return this;
        }

        /// <summary>
        /// Resets the node to the neutral value of type. Every case except IList goes through the
        /// Value setter, which also sets ReturnType; SystemObject has no case, so its current value
        /// and ReturnType stay.
        /// </summary>
        public DataNode Default(DataType type)
        {
            dataType = type;
            switch (DataType)
            {
                case DataType.Empty:
                    Value = null; break;
                case DataType.Integer:
                    Value = 0; break;
                case DataType.String:
                    Value = string.Empty; break;
                case DataType.Boolean:
                    Value = false; break;
                case DataType.Float:
                    Value = 0f; break;
                case DataType.Vector2:
                    Value = new Vector2(); break;
                case DataType.Vector3:
                    Value = new Vector3(); break;
                case DataType.Color:
                    // The default colour is opaque white rather than all zeros.
                    Value = new Color(1f, 1f, 1f, 1f); break;
                case DataType.Vector4:
                    Value = new Vector4(); break;
                case DataType.Double:
                    Value = 0.0; break;
                case DataType.Object:
                    Value = null; break;
                case DataType.Enum:
                    // Without a concrete enum type, value 0 of UnknownEnum is stored and
                    // ReturnType becomes UnknownEnum; DefaultEnum is the way to get a specific
                    // enum type.
                    Value = Enum.ToObject(typeof(UnknownEnum), 0); break;
                case DataType.Type:
                    Value = typeof(object); break;
                case DataType.TypeObject:
                    Value = new TypeObject(typeof(object)); break;
                case DataType.Rect:
                    Value = new Rect(); break;
                case DataType.IList:
                    // A new empty list replaces any existing children, with object[] as the
                    // collection type.
                    list = new List<CommandNode>();
                    ReturnType = typeof(object[]); break;
            }
            Construct();
            return this;
        }

        public DataType DataType
        {
            get { return dataType; }
            // Default runs only on a real change or before construction, so setting the same type
            // again on a constructed node keeps its current value; changing the type always resets
            // the value.
            set
            {
                if (dataType != value || !constructed)
                    Default(value);
            }
        }

        /// <summary>
        /// 此方法用于反序列化或其它程序处理，不建议自行使用
        /// </summary>
        public void SetValueWithoutCheck(object val)
        {
            // Only _value changes: ReturnType, dataType and the constructed flag stay, so the
            // caller must keep them consistent with val.
            _value = val;
        }
        /// <summary>
        /// 将输入的值转换并赋予当前数据
        /// </summary>
        public void SetValueAndCastType(object value)
        {
            // Unlike the Value setter this converts rather than unboxes for numbers, strings and
            // booleans, so for Integer the string "42" becomes 42 and 3.9 becomes 4 because
            // Convert rounds. Struct, enum and reference types still need an exact cast,
            // ReturnType is not updated and Construct is not called.
            switch (dataType)
            {
                case DataType.Empty:
                    _value = null; break;
                case DataType.Integer:
                    _value = Convert.ToInt32(value); break;
                case DataType.String:
                    _value = Convert.ToString(value); break;
                case DataType.Boolean:
                    _value = Convert.ToBoolean(value); break;
                case DataType.Float:
                    _value = Convert.ToSingle(value); break;
                case DataType.Vector2:
                    _value = (Vector2)value; break;
                case DataType.Vector3:
                    _value = (Vector3)value; break;
                case DataType.Color:
                    _value = (Color)value; break;
                case DataType.Vector4:
                    _value = (Vector4)value; break;
                case DataType.Double:
                    _value = Convert.ToDouble(value); break;
                case DataType.Object:
                    if (Empty.Equals(value))
                        _value = null;
                    else
                        _value = (UnityEngine.Object)value;
                    break;
                case DataType.Enum:
                    _value = (Enum)value; break;
                case DataType.Type:
                    _value = (Type)value; break;
                case DataType.TypeObject:
                    _value = (TypeObject)value; break;
                case DataType.Rect:
                    _value = (Rect)value; break;
                case DataType.SystemObject:
                    // Converts to the type the node was declared with, which needs value to
                    // implement IConvertible unless it already has that type.
                    _value = Convert.ChangeType(value, ReturnType); break;
                case DataType.IList:
                    // A list node holds no single value; its items are written through
                    // SetIndexOfArray.
                    throw new InvalidOperationException("DataType.IList");
            }
        }

        /// <summary>
        /// Switches dataType without resetting, then stores val through the Value setter, which
        /// casts it for the new type and updates ReturnType; if val is the very reference already
        /// stored on a constructed node, nothing is recast.
        /// </summary>
        public void SetValueUnsafe(DataType dataType, object val)
        {
            this.dataType = dataType;
            this.Value = val;
        }

        /// <summary>
        /// 存储的数据
        /// </summary>
        public object Value
        {
            get { return _value; }
            // The test is by reference, so a freshly boxed value type always counts as a change,
            // while the same object reference is skipped once the node is constructed. The
            // value-type cases unbox exactly: a boxed long for Integer throws
            // InvalidCastException, and null throws in each of them.
            set
            {
                if (value != _value || !constructed)
                {
                    switch (dataType)
                    {
                        case DataType.Empty:
                            _value = null;
                            ReturnType = typeof(object);
                            break;
                        case DataType.Integer:
                            _value = (int)value;
                            ReturnType = typeof(int);
                            break;
                        case DataType.String:
                            // A value that is not a string is stored as null instead of throwing.
                            _value = value as string;
                            ReturnType = typeof(string);
                            break;
                        case DataType.Boolean:
                            _value = (bool)value;
                            ReturnType = typeof(bool);
                            break;
                        case DataType.Float:
                            _value = (float)value;
                            ReturnType = typeof(float);
                            break;
                        case DataType.Vector2:
                            _value = (Vector2)value;
                            ReturnType = typeof(Vector2);
                            break;
                        case DataType.Vector3:
                            _value = (Vector3)value;
                            ReturnType = typeof(Vector3);
                            break;
                        case DataType.Color:
                            _value = (Color)value;
                            ReturnType = typeof(Color);
                            break;
                        case DataType.Vector4:
                            _value = (Vector4)value;
                            ReturnType = typeof(Vector4);
                            break;
                        case DataType.Double:
                            _value = (double)value;
                            ReturnType = typeof(double);
                            break;
                        case DataType.Object:
                            if (Empty.Equals(value))
                                _value = null;
                            else
                                _value = (UnityEngine.Object)value;
                            // ReturnType follows the object's runtime type, e.g. a Transform gives
                            // typeof(Transform); a null object gives the base UnityEngine.Object
                            // type.
                            if (_value == null)
                                ReturnType = typeof(UnityEngine.Object);
                            else
                                ReturnType = _value.GetType();
                            break;
                        case DataType.Enum:
                            _value = (Enum)value;
                            // The concrete enum type becomes ReturnType; a null value throws here.
                            ReturnType = _value.GetType();
                            break;
                        case DataType.Type:
                            _value = (Type)value;
                            ReturnType = DataValue.MonoType;
                            break;
                        case DataType.TypeObject:
                            _value = (TypeObject)value;
                            ReturnType = DataValue.MonoType;
                            break;
                        case DataType.Rect:
                            _value = (Rect)value;
                            ReturnType = typeof(Rect);
                            break;
                        case DataType.SystemObject:
                            // Keeps the ReturnType the node was made with.
                            _value = value;
                            break;
                        case DataType.IList:
                            throw new InvalidOperationException("DataType.IList");
                    }
                    Construct();
                }
            }
        }

        public List<CommandNode> List
        {
            get { return list; }
        }

        /// <summary>
        /// Nodes that are not lists report 0 items.
        /// </summary>
        public int GetArrayCount()
        {
            if (dataType == DataType.IList)
            {
                return list.Count;
            }
            return 0;
        }

        /// <summary>
        /// Evaluates the child node on every call instead of returning a stored value; a non-list
        /// node or an index outside 0 to Count-1 gives null.
        /// </summary>
        public object GetIndexOfArray(int index)
        {
            if (dataType == DataType.IList)
            {
                if (index >= 0 && index < list.Count)
                {
                    return list[index].Invoke();
                }
            }
            return null;
        }
        /// <summary>
        /// Only DataNode children can be written; for any other child node or an index out of range
        /// the call does nothing.
        /// </summary>
        public void SetIndexOfArray(int index, object value)
        {
            if (dataType == DataType.IList)
            {
                if (index >= 0 && index < list.Count)
                {
                    DataNode node = list[index] as DataNode;
                    if (node != null)
                    {
                        node.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// For lists, each child is invoked in order into a new collection, e.g. ReturnType int[]
        /// with three children creates an int[3] holding their three results.
        /// </summary>
        public override object Invoke()
        {
            if (dataType == DataType.IList)
            {
                System.Collections.IList result;
                switch (listType)
                {
                    case ListType.Array:
                        result = System.Array.CreateInstance(ReturnType.GetElementType(), list.Count);
                        for (int i = 0; i < list.Count; i++)
                        {
                            result[i] = list[i].Invoke();
                        }
                        break;
                    case ListType.List:
                        // Needs a public parameterless constructor on ReturnType, as List<string>
                        // has.
                        result = ReturnType.GetConstructor(new Type[0]).Invoke(null) as System.Collections.IList;
                        for (int i = 0; i < list.Count; i++)
                        {
                            result.Add(list[i].Invoke());
                        }
                        break;
                    // For IEnumerable<T> a T[] is built, e.g. IEnumerable<float> gives a float[].
                    case ListType.IEnumerable_T:	// because cannot create
                        result = System.Array.CreateInstance(ReturnType.GetGenericArguments()[0], list.Count);
                        for (int i = 0; i < list.Count; i++)
                        {
                            result[i] = list[i].Invoke();
                        }
                        break;
                    case ListType.IEnumerable:	// cannot be null, use object[]
                        result = new object[list.Count];
                        for (int i = 0; i < list.Count; i++)
                        {
                            result[i] = list[i].Invoke();
                        }
                        break;
                    default:
                        result = null;
                        break;
                }
                return result;
            }
            else if (dataType == DataType.TypeObject)
            {
                // Returns the wrapped Type instead of the TypeObject wrapper; a value of any other
                // type throws on the cast.
                return ((TypeObject)_value).Type;
            }
            else
            {
                return _value;
            }
        }

        /// <summary>
        /// Looks up by the enum's integer value; a value outside 0 to 16 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static Type MapType(DataType datatype)
        {
            return mapType[(int)datatype];
        }

        /// <summary>
        /// Only exact shapes count: rank-1 arrays, List&lt;T&gt;, IEnumerable&lt;T&gt; and the
        /// non-generic IEnumerable itself. int[,], HashSet&lt;T&gt; or IList&lt;T&gt; give Unknown,
        /// which Validate treats as invalid.
        /// </summary>
        public static ListType GetListType(Type type)
        {
            if (type.IsArray)			// 数组类型
            {
                if (type.GetArrayRank() == 1)
                    return DataNode.ListType.Array;
            }
            else
            {
                if (type.IsGenericType)	// 泛型类型
                {
                    Type typeDef = type.GetGenericTypeDefinition();
                    if (typeDef == typeof(List<>))
                        return DataNode.ListType.List;
                    if (typeDef == typeof(IEnumerable<>))
                        return DataNode.ListType.IEnumerable_T;
                }
                else if (typeof(IEnumerable) == type)
                {
                    return DataNode.ListType.IEnumerable;
                }
            }
            return ListType.Unknown;
        }

        /// <summary>
        /// Runs once until validChecked is cleared again, as Clone does; validChecked is set even
        /// when the node is not constructed. valid starts false and each branch may set it true. In
        /// the final branch, e.g. Integer with a boxed int and ReturnType int passes, Enum passes
        /// because every enum type derives from Enum, and SystemObject needs a non-null value of
        /// exactly its declared ReturnType.
        /// </summary>
        public override void Validate()
        {
            if (constructed && !validChecked)
            {
                valid = false;
                // An empty node is never valid.
                if (DataType == DataType.Empty)
                {
                    valid = false;
                }
                else if (DataType == DataType.Object)
                {
                    UnityEngine.Object o = _value as UnityEngine.Object;
                    if (o != null)
                    {
                        // A non-null object must match ReturnType exactly, not just derive from
                        // it; a null one is valid only when ReturnType is the base
                        // UnityEngine.Object type.
                        if (o.GetType() == ReturnType)
                            valid = true;
                    }
                    else
                    {
                        if (typeof(UnityEngine.Object) == ReturnType)
                            valid = true;
                    }
                }
                else if (DataType == DataType.IList)
                {
                    // listType is only computed here, and a list Invoke depends on it.
                    listType = GetListType(ReturnType);

                    if (listType != ListType.Unknown)
                        valid = true;
                }
                else if (DataType == DataType.TypeObject)
                {
                    if (_value is TypeObject)
                    {
                        if (((TypeObject)_value).Type != null)
                            valid = true;
                    }
                }
                else
                {
                    // 对于基元类型和几个unity结构体，不允许编辑器内指定其它派生类型
                    if (_value != null && _value.GetType() == ReturnType &&
                        DataNode.mapType[(int)DataType].IsAssignableFrom(ReturnType))
                        valid = true;
                }
            }
            validChecked = true;
        }

        /// <summary>
        /// Gives the Type held by a DataNode of DataType.Type and null for any other node;
        /// MethodNode reads a non-null result as a static call target.
        /// </summary>
        public static Type AsType(CommandNode node)
        {
            DataNode d = node as DataNode;
            if (d == null)
                return null;
            if (d.dataType != DataType.Type)
                return null;
            return d.Value as Type;
        }
        /// <summary>
        /// Same test for string nodes; any other node gives null.
        /// </summary>
        public static string AsString(CommandNode node)
        {
            DataNode d = node as DataNode;
            if (d == null)
                return null;
            if (d.dataType != DataType.String)
                return null;
            return d.Value as string;
        }
        /// <summary>
        /// True only for an Object-typed DataNode whose value is null or compares equal to null
        /// through UnityEngine.Object's == operator, which includes destroyed objects.
        /// </summary>
        public static bool IsNullObject(CommandNode node)
        {
            DataNode d = node as DataNode;
            if (d == null)
                return false;
            if (d.dataType != DataType.Object)
                return false;
            UnityEngine.Object o = d._value as UnityEngine.Object;
            return o == null;
        }

        /// <summary>
        /// Only list items are children; every other type yields nothing.
        /// </summary>
        public override IEnumerable<BaseNode> Children
        {
            get
            {
                if (DataType == DataType.IList)
                {
                    for (int i = 0; i < list.Count; i++)
                        yield return list[i];
                }
                else
                {
                    yield break;
                }
            }
        }

        public override void Construct()
        {
            constructed = true;
        }

        public override RefType NodeType
        {
            get { return RefType.Data; }
        }

        /// <summary>
        /// The value is copied by reference, so a reference-type value such as a TypeObject is
        /// shared with the clone, while list items are cloned one by one. listType is not copied,
        /// so the clone must pass Validate before a list Invoke.
        /// </summary>
        public override CommandNode Clone()
        {
            DataNode node = new DataNode(program);
            node.constructed = true;
            node.validChecked = false;
            node.ReturnType = ReturnType;
            node.dataType = dataType;
            node._value = _value;
            if (list != null && dataType == DataType.IList)
            {
                node.list = new List<CommandNode>();
                for (int i = 0; i < list.Count; i++)
                {
                    node.list.Add(list[i].Clone());
                }
            }
            return node;
        }
    }
}
