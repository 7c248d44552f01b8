/*
 * Stores and runs a visual command program as a Unity component: a tree of statement and
 * expression nodes rooted at Root, plus a table of named variables. For saving, OnBeforeSerialize
 * flattens every node into record lists, one per node kind, whose entries refer to each other by
 * CommandRef and StatementRef indices. OnAfterDeserialize rebuilds the variable table and the tree
 * from those lists. At runtime Awake calls Init, which creates the local-variable stacks and
 * validates Root. The Unity callbacks selected by UpdateMode, the typed Invoke entry points and
 * the proxy methods may write an input variable such as "t", "s" or "val", then run Root only when
 * it reports itself valid. Getters and setters, many exported to Lua, read and write the
 * variables, while the Break, Leave and Continue flags let running nodes signal control flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using BelteMex.PropertyDrawerLib;
using SLua;

#pragma warning disable 0649

namespace BelteMex.ProgramTool.Command
{
    using BelteMex.Tween;

    /// <summary>
    /// Component that owns one command program. ExecuteInEditMode makes Unity run its Awake and
    /// update callbacks in the editor as well as in play mode. ISerializationCallbackReceiver makes
    /// Unity call OnBeforeSerialize before saving and OnAfterDeserialize after loading, which is
    /// how the node tree is carried through serialization.
    /// </summary>
    [CustomLuaClass(Inclusive = true)]
    [ExecuteInEditMode]
    public class ObjectCommand : MonoBehaviour, ICommandProgram, BelteMex.PropertyDrawerLib.IAnotherNameComponent
        , ISerializationCallbackReceiver
    {
        /// <summary>
        /// Flat record tables written by OnBeforeSerialize, one list per node kind. A CommandRef or
        /// StatementRef names a kind and an index into the matching list. Each record's Index
        /// equals its position, because the index is taken from the list count just before the
        /// record is added.
        /// </summary>
        public List<MethodValue> MethodRecords = null;
        public List<DataValue> DataRecords = null;
        /// <summary>
        /// Holds the element references of IList data records. A DataValue of kind IList points
        /// here through its StrValue, which stores the list index as decimal text.
        /// </summary>
        public List<ListValue> ListRecords = null;
        public List<OperatorValue> OperatorRecords = null;
        public List<VariableValue> VariableRecords = null;
        /// <summary>
        /// Name and data reference of each entry in Variables, since the Dictionary itself is not
        /// stored by Unity's serializer; filled in dictionary enumeration order on save.
        /// </summary>
        public List<VariableItem> VariableItemRecords = null;
        public List<ControlValue> ControlRecords = null;
        public List<ConstructorValue> ConstructorRecords = null;
        public List<ActionValue> ActionRecords = null;
        public List<OperationValue> OperationRecords = null;
        public List<StatementListValue> StatementListRecords = null;
        /// <summary>
        /// Reference to the root statement's record; OnAfterDeserialize starts rebuilding the tree
        /// from here.
        /// </summary>
        public StatementRef RootID = null;
        public bool UseEnumMask = false;
        /// <summary>
        /// Bit flags tested with a bitwise AND in Start, Update, FixedUpdate and LateUpdate; each
        /// set flag makes that callback run the program.
        /// </summary>
        public UpdateMode UpdateMode = UpdateMode.None;

        /// <summary>
        /// Runtime tree that the Invoke methods run. It is rebuilt from the records on every
        /// deserialize, and OnBeforeSerialize replaces it with a default action node when it is
        /// null.
        /// </summary>
        public StatementNode Root = null;
        /// <summary>
        /// Program variables by name. The Invoke overloads look up fixed names here ("t", "s", "b",
        /// "i", "Target", "val", "state"), and the GetDefault methods look up "invoke" and "value".
        /// </summary>
        public Dictionary<string, DataNode> Variables = null;
        /// <summary>
        /// Per-name stacks for scoped locals. The dictionary is created only in Init, so PushLocal,
        /// GetLocal, PopLocal and ClearLocalVariableCache rely on Init having run.
        /// </summary>
        private Dictionary<string, Stack> LocalVariables = null;
        /// <summary>
        /// Serialized so that animation can write it; OnDidApplyAnimationProperties passes it to
        /// Invoke(float).
        /// </summary>
        [SerializeField]private float animationValue = 0;
        /// <summary>
        /// Which Unity callback most recently ran the program. It is set just before Invoke in each
        /// lifecycle method and never reset, so a later Invoke made from elsewhere still sees the
        /// last callback's mode.
        /// </summary>
        private UpdateMode currentUpdateMode = UpdateMode.None;


        /// <summary>
        /// Writes one expression node and, recursively, its children into the record lists, then
        /// returns the reference to its record. The record is added before its children are
        /// serialized, so parents come before children within a list. For example, an operator with
        /// two data operands yields OperatorRecords[0], then DataRecords[0] for Item1 and
        /// DataRecords[1] for Item2. No record is written for a node kind the switch does not
        /// handle.
        /// </summary>
        private CommandRef SerializeNode(CommandNode node)
        {
            CommandRef val = new CommandRef();
            // NodeType decides which record list the node goes into and how the reference is later
            // resolved.
            val.Type = node.NodeType;

            switch (val.Type)
            {
                case RefType.Data:
                    {
                        DataNode data = node as DataNode;
                        DataValue newValue = new DataValue();
                        // Types are stored by assembly-qualified name so that Type.GetType can
                        // resolve them on load.
                        newValue.ReturnType = data.ReturnType.AssemblyQualifiedName;
                        // Index is taken before the Add, so it equals the position the record
                        // lands at.
                        val.Index = DataRecords.Count;
                        newValue.Index = val.Index;

                        DataRecords.Add(newValue);

                        newValue.DataType = data.DataType;
                        newValue.Value = data.Value;

                        // The elements of an IList value are serialized as their own nodes into a
                        // ListValue, whose index is kept in StrValue as text.
                        if (newValue.DataType == DataType.IList)
                        {
                            ListValue newList = new ListValue();
                            newList.List = new CommandRef[data.List.Count];

                            for (int i = 0; i < newList.List.Length; i++)
                            {
                                newList.List[i] = SerializeNode(data.List[i]);
                            }

                            // The ListValue is added only after its elements are serialized, so a
                            // nested list gets the lower index. For an outer list holding one
                            // inner list, the inner ListValue lands at ListRecords[0], the outer
                            // at ListRecords[1], and the outer's StrValue is "1".
                            newValue.StrValue = ListRecords.Count.ToString();
                            newValue.ReturnType = data.ReturnType.AssemblyQualifiedName;
                            ListRecords.Add(newList);
                        }
                    }
                    break;
                case RefType.Operator:
                    {
                        OperatorNode op = node as OperatorNode;
                        OperatorValue newValue = new OperatorValue();
                        newValue.ReturnType = op.ReturnType.AssemblyQualifiedName;
                        val.Index = OperatorRecords.Count;
                        newValue.Index = val.Index;

                        OperatorRecords.Add(newValue);

                        newValue.Operator = op.Operator;
                        newValue.Item1 = SerializeNode(op.Item1);

                        // Item2 is written only for two-parameter operators and Item3 only when
                        // ParamCount is 3. DeserializeNode applies the same tests, so both sides
                        // must agree on the operator's parameter count.
                        if (op.IsTwoParam)
                        {
                            newValue.Item2 = SerializeNode(op.Item2);
                        }

                        if (op.ParamCount == 3)
                        {
                            newValue.Item3 = SerializeNode(op.Item3);
                        }
                    }
                    break;
                case RefType.Method:
                    {
                        MethodNode mNode = node as MethodNode;
                        MethodValue newValue = new MethodValue();
                        newValue.ReturnType = mNode.ReturnType.AssemblyQualifiedName;
                        val.Index = MethodRecords.Count;
                        newValue.Index = val.Index;
                        MethodRecords.Add(newValue);

                        // The target object is serialized before the parameters, so its records
                        // get lower indices than theirs.
                        newValue.ObjectRef = SerializeNode(mNode.Object);

                        // Static is true when DataNode.AsType returns a non-null type for the
                        // target node, and false otherwise.
                        Type staticType = DataNode.AsType(mNode.Object);

                        if (staticType == null)
                        {
                            staticType = mNode.Object.ReturnType;
                            newValue.Static = false;
                        }
                        else
                        {
                            newValue.Static = true;
                        }

                        MethodInfo methodInfo = mNode.Method;

                        // A method that is not bound is saved with String.Empty as its name and no
                        // parameter references. On load, parameters are only read back when Bind
                        // yields a method.
                        if (methodInfo == null)
                        {
                            newValue.MethodFullName = String.Empty;
                        }
                        else
                        {
                            // Generic methods are stored by their open definition's signature plus
                            // one assembly-qualified name per type argument, so load can Bind the
                            // definition and then call MakeGeneric. A null type argument is saved
                            // as an empty string to keep the positions aligned.
                            if (methodInfo.IsGenericMethod)
                            {
                                if (methodInfo.IsGenericMethodDefinition)
                                {
                                    newValue.MethodFullName = methodInfo.ToString();
                                }
                                else
                                {
                                    newValue.MethodFullName = methodInfo.GetGenericMethodDefinition().ToString();
                                }

                                string[] genericRef = new string[mNode.GenericTypes.Count];
                                newValue.GenericTypes = genericRef;

                                for (int i = 0; i < genericRef.Length; i++)
                                {
                                    if (mNode.GenericTypes[i] != null)
                                    {
                                        genericRef[i] = mNode.GenericTypes[i].AssemblyQualifiedName;
                                    }
                                    else
                                    {
                                        genericRef[i] = string.Empty;
                                    }
                                }
                            }
                            else
                            {
                                newValue.MethodFullName = methodInfo.ToString();
                            }

                            // Parameters are saved in order, and load re-adds them in the same
                            // order.
                            newValue.ParametrRef = new CommandRef[mNode.Parameters.Count];
                            CommandRef[] refs = newValue.ParametrRef;

                            for (int i = 0; i < refs.Length; i++)
                            {
                                refs[i] = SerializeNode(mNode.Parameters[i]);
                            }
                        }
                    }
                    break;
                case RefType.Constructor:
                    {
                        ConstructorNode mNode = node as ConstructorNode;
                        ConstructorValue newValue = new ConstructorValue();
                        newValue.ReturnType = mNode.ReturnType.AssemblyQualifiedName;
                        val.Index = ConstructorRecords.Count;
                        newValue.Index = val.Index;

                        ConstructorRecords.Add(newValue);

                        // As with generic methods, a generic type is stored as its open definition
                        // plus separate type-argument names, so ConstructorNode.MakeGeneric can
                        // close it again on load.
                        if (mNode.Type.IsGenericType)
                        {
                            if (mNode.Type.IsGenericTypeDefinition)
                            {
                                newValue.Type = mNode.Type.AssemblyQualifiedName;
                            }
                            else
                            {
                                newValue.Type = mNode.Type.GetGenericTypeDefinition().AssemblyQualifiedName;
                            }

                            string[] genericRef = new string[mNode.GenericTypes.Count];
                            newValue.GenericTypes = genericRef;

                            for (int i = 0; i < genericRef.Length; i++)
                            {
                                if (mNode.GenericTypes[i] != null)
                                {
                                    genericRef[i] = mNode.GenericTypes[i].AssemblyQualifiedName;
                                }
                                else
                                {
                                    genericRef[i] = string.Empty;
                                }
                            }
                        }
                        else
                        {
                            newValue.Type = mNode.Type.AssemblyQualifiedName;
                        }

                        ConstructorInfo method = mNode.Constructor;

                        // Parameters are written only when a constructor is bound, matching the
                        // load side, which reads them only if Bind yields a constructor.
                        if (method == null)
                        {
                            newValue.ConstructorFullName = String.Empty;
                        }
                        else
                        {
                            newValue.ConstructorFullName = method.ToString();

                            newValue.ParametrRef = new CommandRef[mNode.Parameters.Count];
                            CommandRef[] refs = newValue.ParametrRef;

                            for (int i = 0; i < refs.Length; i++)
                            {
                                refs[i] = SerializeNode(mNode.Parameters[i]);
                            }
                        }
                    }
                    break;
                case RefType.Variable:
                    {
                        VariableNode varNode = node as VariableNode;
                        VariableValue newValue = new VariableValue();

                        newValue.ReturnType = varNode.ReturnType.AssemblyQualifiedName;
                        val.Index = VariableRecords.Count;
                        newValue.Index = val.Index;
                        VariableRecords.Add(newValue);
                        newValue.Name = varNode.Name;
                        newValue.IsSet = varNode.IsSet;

                        // ValueToSet is written only for assignments; a variable read has no child
                        // record.
                        if (newValue.IsSet)
                        {
                            newValue.ValueToSetRef = SerializeNode(varNode.ValueToSet);
                        }

                    }
                    break;
            }

            return val;
        }


        /// <summary>
        /// Statement counterpart of the expression overload: writes one statement node and its
        /// children into the statement record lists, again adding the record before recursing. The
        /// C# overload is chosen by the argument's static type, so StatementNode children come here
        /// and expression children go to the other overload. An unknown statement type throws
        /// InvalidDataException and aborts the save.
        /// </summary>
        private StatementRef SerializeNode(StatementNode node)
        {
            StatementRef val = new StatementRef();
            val.Type = node.NodeType;

            switch (val.Type)
            {
                case StatementType.Action:
                    {
                        ActionNode aNode = node as ActionNode;
                        ActionValue newValue = new ActionValue();


                        val.Index = ActionRecords.Count;
                        newValue.Index = val.Index;
                        ActionRecords.Add(newValue);

                        newValue.Action = SerializeNode(aNode.Action);

                    }
                    break;
                case StatementType.Operation:
                    {
                        OperationNode mNode = node as OperationNode;
                        OperationValue newValue = new OperationValue();
                        val.Index = OperationRecords.Count;
                        newValue.Index = val.Index;
                        OperationRecords.Add(newValue);
                        
                        newValue.Type = mNode.Operation;
                        // Which child fields are written depends on the operation type.
                        // DeserializeNode reads the same fields per case, so adding an operation
                        // type means extending both switches.
                        switch (mNode.Operation)
                        {
                            // If, while and do-while share one shape: a condition and one action
                            // list.
                            case OperationType.If:
                            case OperationType.WhileLoop:
                            case OperationType.DoWhile:
                                newValue.Condition = SerializeNode(mNode.Condition);
                                newValue.Actions = SerializeNode(mNode.Actions);
                                break;
                            case OperationType.IfElse:
                                newValue.Condition = SerializeNode(mNode.Condition);
                                newValue.Actions = SerializeNode(mNode.Actions);
                                newValue.ElseActions = SerializeNode(mNode.ElseActions);
                                break;
                            // ForEach also keeps the name for the loop item alongside Condition
                            // and Actions.
                            case OperationType.ForEach:
                                newValue.ForeachItemName = mNode.ForeachItemName;
                                newValue.Condition = SerializeNode(mNode.Condition);
                                newValue.Actions = SerializeNode(mNode.Actions);
                                break;
                            case OperationType.Switch:
                                newValue.Condition = SerializeNode(mNode.Condition);
                                // Switch cases are written as an array in the enumeration order of
                                // SwitchItems, each with its key and its action list; itemIndex is
                                // the array slot.
                                int itemIndex = 0;
                                newValue.SwitchItems = new SwitchItemValue[mNode.SwitchItems.Count];
                                foreach (var item in mNode.SwitchItems)
                                {
                                    SwitchItemValue s = new SwitchItemValue();
                                    newValue.SwitchItems[itemIndex] = s;
                                    s.Key = item.Key;
                                    s.Actions = SerializeNode(item.Value);
                                    itemIndex++;
                                }

                                break;
                        }

                    }
                    break;
                case StatementType.StatementList:
                    {
                        StatementListNode mNode = node as StatementListNode;
                        StatementListValue newValue = new StatementListValue();

                        val.Index = StatementListRecords.Count;
                        newValue.Index = val.Index;
                        StatementListRecords.Add(newValue);

                        newValue.Actions = new StatementRef[mNode.Statements.Count];

                        for (int i = 0; i < newValue.Actions.Length; i++)
                        {
                            newValue.Actions[i] = SerializeNode(mNode.Statements[i]);
                        }

                    }
                    break;
                // Control statements carry only their Type, so the record holds no children.
                case StatementType.Control:
                    {
                        ControlNode aNode = node as ControlNode;
                        ControlValue newValue = new ControlValue();


                        val.Index = ControlRecords.Count;
                        newValue.Index = val.Index;
                        ControlRecords.Add(newValue);
                        newValue.Type = aNode.Type;
                    }
                    break;
                default:
                    {
                        throw new InvalidDataException("Invalid node type on SerializeNode()");
                    }
            }

            return val;
        }

        /// <summary>
        /// Rebuilds an expression node from its record, recursively creating its children, and
        /// stamps the record index on the node as SerializeIndex. Every node is built with this
        /// component as its owner. References are followed by index, so an index outside its list
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private CommandNode DeserializeNode(CommandRef val)
        {
            CommandNode node = null;

            switch (val.Type)
            {
                case RefType.Data:
                    {
                        DataNode data = new DataNode(this);
                        DataValue newValue = DataRecords[val.Index];

                        data.DataType = newValue.DataType;

                        if (newValue.DataType == DataType.IList)
                        {
                            // StrValue is parsed back into the ListRecords index written on save;
                            // text that is not a number makes Int32.Parse throw FormatException.
                            ListValue list = ListRecords[Int32.Parse(newValue.StrValue)];
                            for (int i = 0; i < list.List.Length; i++)
                            {
                                data.List.Add(DeserializeNode(list.List[i]));
                            }

                            // ReturnType is restored here only for list data. Other kinds restore
                            // either a type or a Value, not both.
                            data.ReturnType = Type.GetType(newValue.ReturnType);
                        }
                        else if (newValue.DataType == DataType.SystemObject)
                        {
                            // For a system object only the stored type is passed to
                            // DefaultSystemObject; the stored Value is not read.
                            data.DefaultSystemObject(Type.GetType(newValue.ReturnType));
                        }
                        else
                        {
                            data.Value = newValue.Value;

                        }

                        node = data;
                    }
                    break;
                case RefType.Operator:
                    {
                        OperatorNode op = new OperatorNode(this);
                        OperatorValue newValue = OperatorRecords[val.Index];
                        // Operator is set before the items, so IsTwoParam and ParamCount reflect
                        // this operator when deciding which items to read.
                        op.Operator = newValue.Operator;
                        op.Item1 = DeserializeNode(newValue.Item1);

                        if (op.IsTwoParam)
                        {
                            op.Item2 = DeserializeNode(newValue.Item2);
                        }

                        if (op.ParamCount == 3)
                        {
                            op.Item3 = DeserializeNode(newValue.Item3);
                        }

                        // Runs after every operand is attached, so the check sees the complete
                        // operator.
                        op.SelfValidate(true);

                        node = op;
                    }
                    break;
                case RefType.Method:
                    {
                        MethodNode mNode = new MethodNode(this);
                        MethodValue newValue = MethodRecords[val.Index];
                        mNode.Object = DeserializeNode(newValue.ObjectRef);
                        // The target is attached before Bind, so Bind can use it when resolving
                        // the saved signature text.
                        mNode.Bind(newValue.MethodFullName);

                        MethodInfo methodInfo = mNode.Method;

                        if (methodInfo != null)
                        {
                            // The generic definition is bound first. The saved type arguments are
                            // then added in order, MakeGeneric closes the method, and Method is
                            // read again afterwards.
                            if (methodInfo.IsGenericMethod)
                            {
                                for (int i = 0; i < newValue.GenericTypes.Length; i++)
                                {
                                    mNode.GenericTypes.Add(Type.GetType(newValue.GenericTypes[i]));
                                }

                                mNode.MakeGeneric();

                                methodInfo = mNode.Method;
                            }

                            for (int i = 0; i < newValue.ParametrRef.Length; i++)
                            {
                                mNode.Parameters.Add(DeserializeNode(newValue.ParametrRef[i]));
                            }
                        }


                        // Construct runs after the method, generic arguments and parameters are
                        // all attached.
                        mNode.Construct();

                        node = mNode;
                    }
                    break;
                case RefType.Constructor:
                    {
                        ConstructorNode mNode = new ConstructorNode(this);
                        ConstructorValue newValue = ConstructorRecords[val.Index];
                        // The stored type must resolve, since IsGenericType is read from it right
                        // away.
                        mNode.Type = Type.GetType(newValue.Type);

                        if (mNode.Type.IsGenericType)
                        {
                            for (int i = 0; i < newValue.GenericTypes.Length; i++)
                            {
                                mNode.GenericTypes.Add(Type.GetType(newValue.GenericTypes[i]));
                            }

                            mNode.MakeGeneric();
                        }
                        else
                        {
                            // A non-generic constructor's ReturnType is its own type; for a
                            // generic type it is not set here.
                            mNode.ReturnType = mNode.Type;
                        }

                        // Bind runs after the type is fully set up, closed generic included.
                        mNode.Bind(newValue.ConstructorFullName);

                        ConstructorInfo method = mNode.Constructor;

                        if (method != null)
                        {
                            for (int i = 0; i < newValue.ParametrRef.Length; i++)
                            {
                                mNode.Parameters.Add(DeserializeNode(newValue.ParametrRef[i]));
                            }
                        }

                        mNode.Construct();

                        node = mNode;
                    }
                    break;
                case RefType.Variable:
                    {
                        VariableNode mNode = new VariableNode(this);
                        VariableValue newValue = VariableRecords[val.Index];

                        mNode.Name = newValue.Name;
                        mNode.IsSet = newValue.IsSet;

                        if (mNode.IsSet)
                        {
                            mNode.ValueToSet = DeserializeNode(newValue.ValueToSetRef);
                        }

                        node = mNode;
                    }
                    break;
            }

            // Both overloads record the index so the node knows which record it came from. The
            // index is only unique within its own kind's list.
            node.SerializeIndex = val.Index;

            return node;
        }

        /// <summary>
        /// Statement load overload. It mirrors the save switch case by case and throws
        /// InvalidDataException on an unknown statement type.
        /// </summary>
        private StatementNode DeserializeNode(StatementRef val)
        {
            StatementNode node = null;

            switch (val.Type)
            {
                case StatementType.Action:
                    {
                        ActionNode mNode = new ActionNode(this);
                        ActionValue newValue = ActionRecords[val.Index];
                        mNode.Action = DeserializeNode(newValue.Action);

                        node = mNode;
                    }
                    break;
                case StatementType.Operation:
                    {
                        OperationNode mNode = new OperationNode(this);
                        OperationValue newValue = OperationRecords[val.Index];
                        
                        mNode.Operation = newValue.Type;

                        switch (newValue.Type)
                        {
                            case OperationType.If:
                            case OperationType.WhileLoop:
                            case OperationType.DoWhile:
                            mNode.Condition = DeserializeNode(newValue.Condition);
                            mNode.Actions = DeserializeNode(newValue.Actions);
                                break;
                            case OperationType.IfElse:
                            mNode.Condition = DeserializeNode(newValue.Condition);
                            mNode.Actions = DeserializeNode(newValue.Actions);
                            mNode.ElseActions = DeserializeNode(newValue.ElseActions);
                                break;
                            case OperationType.ForEach:
                            mNode.ForeachItemName = newValue.ForeachItemName;
                            mNode.Condition = DeserializeNode(newValue.Condition);
                            mNode.Actions = DeserializeNode(newValue.Actions);
                                break;
                            // Switch cases are put back by key through the indexer, so a key that
                            // appears twice in the saved array keeps its last action list.
                            case OperationType.Switch:
                            mNode.Condition = DeserializeNode(newValue.Condition);

                            for (int i = 0; i < newValue.SwitchItems.Length; i++)
                            {
                                mNode.SwitchItems[newValue.SwitchItems[i].Key] = DeserializeNode(newValue.SwitchItems[i].Actions);
                            }

                            break;
                        }

                        node = mNode;
                    }
                    break;
                case StatementType.StatementList:
                    {
                        StatementListNode mNode = new StatementListNode(this);
                        StatementListValue newValue = StatementListRecords[val.Index];


                       // Statements are re-added in saved order, so the list keeps the order it
                       // had when saved.
                       for (int i = 0; i < newValue.Actions.Length; i++)
                        {
                            mNode.Statements.Add(DeserializeNode(newValue.Actions[i]));
                        }


                        node = mNode;
                    }
                    break;
                case StatementType.Control:
                    {
                        ControlNode mNode = new ControlNode(this);
                        ControlValue newValue = ControlRecords[val.Index];
                        mNode.Type = newValue.Type;


                        node = mNode;
                    }
                    break;
                default:
                    {
                        throw new InvalidDataException("Invalid node type on DeserializeNode()");
                    }
            }

            node.SerializeIndex = val.Index;

            return node;
        }

        /// <summary>
        /// Fixed display name returned for the IAnotherNameComponent interface.
        /// </summary>
        public string AnotherName
        {
            get { return "ObjectCommand"; }
        }

        /// <summary>
        /// Makes sure a record list exists and is empty; ref lets it replace a null field with a
        /// new list.
        /// </summary>
        private void clearRecords<T>(ref List<T> list)
        {
            if (list == null)
            {
                list = new List<T>();
            }

            list.Clear();
        }

        /// <summary>
        /// Unity calls this after loading the serialized fields. Variables is rebuilt first from
        /// VariableItemRecords, then Root from RootID. A duplicate variable name makes
        /// Dictionary.Add throw ArgumentException. The records are not cleared here, so they stay
        /// as written until the next save.
        /// </summary>
        public void OnAfterDeserialize()
        {
            if (Variables == null)
            {
                Variables = new Dictionary<string, DataNode>();
            }

            Variables.Clear();

            foreach (var item in VariableItemRecords)
            {
                Variables.Add(item.Name, DeserializeNode(item.Data) as DataNode);
            }

            Root = DeserializeNode(RootID);
        }

        /// <summary>
        /// Unity calls this before saving. A null Root is replaced by a default action node and
        /// every record list is emptied. The variables and the root are then written afresh, so
        /// indices start at zero on each save and no record from an earlier save remains.
        /// </summary>
        public void OnBeforeSerialize()
        {

            if (Root == null)
            {
                Root = new ActionNode(this).Default();
            }

            if (Variables == null)
            {
                Variables = new Dictionary<string, DataNode>();
            }

            // All eleven lists are cleared, including ListRecords and ConstructorRecords, because
            // SerializeNode takes each new record's index from the list's current count.
            clearRecords(ref MethodRecords);
            clearRecords(ref DataRecords);
            clearRecords(ref ListRecords);
            clearRecords(ref OperatorRecords);
            clearRecords(ref VariableRecords);
            clearRecords(ref StatementListRecords);
            clearRecords(ref ActionRecords);
            clearRecords(ref OperationRecords);
            clearRecords(ref VariableItemRecords);
            clearRecords(ref ControlRecords);
            clearRecords(ref ConstructorRecords);

            // Variables are written before the root, so variable data records take the lowest
            // DataRecords indices.
            foreach (var item in Variables)
            {
                VariableItemRecords.Add(new VariableItem() { Name = item.Key, Data = SerializeNode(item.Value) });
            }

            RootID = SerializeNode(Root);
        }

        /// <summary>
        /// Casts the top value of the named local stack. When there is none the result is null, and
        /// unboxing null to a value type T throws NullReferenceException.
        /// </summary>
        public T GetLocal<T>(string name)
        {
            return (T)GetLocal(name);
        }

        /// <summary>
        /// Returns the top of the name's stack without removing it, or null when the name has no
        /// stack or its stack is empty.
        /// </summary>
        [DoToLua]
        public object GetLocal(string name)
        {
            Stack stack;

            if (LocalVariables.TryGetValue(name, out stack) && stack.Count > 0)
            {
                return stack.Peek();
            }

            return null;
        }

        /// <summary>
        /// Pushes a value onto the name's stack, creating the stack the first time. Pushing "x" as
        /// 1 then 2 makes GetLocal("x") return 2 until PopLocal("x") removes it; after that it
        /// returns 1.
        /// </summary>
        [DoToLua]
        public void PushLocal(string name, object value)
        {
            Stack stack;

            if (LocalVariables.TryGetValue(name, out stack))
            {
                stack.Push(value);
            }
            else
            {
                stack = new Stack();
                stack.Push(value);
                LocalVariables.Add(name, stack);
            }
        }

        /// <summary>
        /// Removes and returns the top value, or null when there is none; an emptied stack stays in
        /// the dictionary.
        /// </summary>
        [DoToLua]
        public object PopLocal(string name)
        {
            Stack stack;
            object result = null;

            if (LocalVariables.TryGetValue(name, out stack) && stack.Count > 0)
            {
                result = stack.Pop();
            }

            return result;
        }

        /// <summary>
        /// Adds a variable holding the default for the given type; an existing name makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        [DoToLua]
        public void AddVariable(string name, DataType type)
        {
            DataNode data = new DataNode(this).Default(type);
            Variables.Add(name, data);
        }

        [DoToLua]
        public bool HasVariable(string name)
        {
            return Variables.ContainsKey(name);
        }

        /// <summary>
        /// The typed getters below cast GetVariable's result directly. A missing name gives null,
        /// which throws NullReferenceException in the value-type getters. A stored value of another
        /// boxed type throws InvalidCastException, for example GetFloat on a variable holding a
        /// boxed int.
        /// </summary>
        public bool GetBool(string name)
        {
            return (bool)GetVariable(name);
        }

        public int GetInt(string name)
        {
            return (int)GetVariable(name);
        }

        public string GetString(string name)
        {
            return (string)GetVariable(name);
        }

        public UnityEngine.Object GetUnityObject(string name)
        {
            return (UnityEngine.Object)GetVariable(name);
        }

        public GameObject GetGameObject(string name)
        {
            return (GameObject)GetVariable(name);
        }

        public Transform GetTransform(string name)
        {
            return (Transform)GetVariable(name);
        }

        public float GetFloat(string name)
        {
            return (float)GetVariable(name);
        }

        public double GetDouble(string name)
        {
            return (double)GetVariable(name);
        }

        public Vector2 GetVector2(string name)
        {
            return (Vector2)GetVariable(name);
        }

        public Vector3 GetVector3(string name)
        {
            return (Vector3)GetVariable(name);
        }

        public Vector4 GetVector4(string name)
        {
            return (Vector4)GetVariable(name);
        }

        public Color GetColor(string name)
        {
            return (Color)GetVariable(name);
        }

        /// <summary>
        /// Reads one element of a list variable through its DataNode, or returns null if no
        /// variable has that name.
        /// </summary>
        [DoToLua]
        public object GetIndexOfArray(string name, int index)
        {
            DataNode data;

            if (Variables.TryGetValue(name, out data))
            {
                return data.GetIndexOfArray(index);
            }

            return null;
        }

        /// <summary>
        /// Element count of a list variable, or 0 when the name is unknown.
        /// </summary>
        [DoToLua]
        public int GetArrayCount(string name)
        {
            DataNode data;

            if (Variables.TryGetValue(name, out data))
            {
                return data.GetArrayCount();
            }

            return 0;
        }

        /// <summary>
        /// Typed wrapper; the same null and cast rules as GetLocal&lt;T&gt; apply.
        /// </summary>
        public T GetIndexOfArray<T>(string name, int index)
        {
            return (T)GetIndexOfArray(name, index);
        }

        /// <summary>
        /// Writes one element of a list variable; an unknown name is ignored.
        /// </summary>
        [DoToLua]
        public void SetIndexOfArray(string name, int index, object value)
        {
            DataNode data;

            if (Variables.TryGetValue(name, out data))
            {
                data.SetIndexOfArray(index, value);
            }
        }

        /// <summary>
        /// The GetDefault methods share one pattern. If a variable "invoke" holds the boolean true,
        /// the program runs first; then "value" is returned when its DataType matches the method,
        /// otherwise a default. true.Equals is false for null or any non-bool value, so only a
        /// boxed true triggers the run.
        /// </summary>
        public string GetDefaultStringVariable()
        {
            DataNode data;

            if (Variables.TryGetValue("invoke", out data))
            {
                if (true.Equals(data.Value))
                {
                    Invoke();
                }
            }

            if (Variables.TryGetValue("value", out data) && data.DataType == DataType.String)
            {
                return (string)data.Value;
            }

            return null;
        }

        /// <summary>
        /// Same pattern for Float; falls back to 0 when "value" is missing or not a Float.
        /// </summary>
        public float GetDefaultFloatVariable()
        {
            DataNode data;

            if (Variables.TryGetValue("invoke", out data))
            {
                if (true.Equals(data.Value))
                {
                    Invoke();
                }
            }

            if (Variables.TryGetValue("value", out data) && data.DataType == DataType.Float)
            {
                return (float)data.Value;
            }

            return 0;
        }

        /// <summary>
        /// Same pattern for Double, with 0 as the fallback.
        /// </summary>
        public double GetDefaultDoubleVariable()
        {
            DataNode data;

            if (Variables.TryGetValue("invoke", out data))
            {
                if (true.Equals(data.Value))
                {
                    Invoke();
                }
            }

            if (Variables.TryGetValue("value", out data) && data.DataType == DataType.Double)
            {
                return (double)data.Value;
            }

            return 0;
        }

        /// <summary>
        /// Same pattern for Integer, with 0 as the fallback.
        /// </summary>
        public int GetDefaultIntVariable()
        {
            DataNode data;

            if (Variables.TryGetValue("invoke", out data))
            {
                if (true.Equals(data.Value))
                {
                    Invoke();
                }
            }

            if (Variables.TryGetValue("value", out data) && data.DataType == DataType.Integer)
            {
                return (int)data.Value;
            }

            return 0;
        }

        /// <summary>
        /// Same pattern for Boolean, with false as the fallback.
        /// </summary>
        public bool GetDefaultBoolVariable()
        {
            DataNode data;

            if (Variables.TryGetValue("invoke", out data))
            {
                if (true.Equals(data.Value))
                {
                    Invoke();
                }
            }

            if (Variables.TryGetValue("value", out data) && data.DataType == DataType.Boolean)
            {
                return (bool)data.Value;
            }

            return false;
        }

        /// <summary>
        /// Same pattern for Object, with null as the fallback.
        /// </summary>
        public UnityEngine.Object GetDefaultObjectVariable()
        {
            DataNode data;

            if (Variables.TryGetValue("invoke", out data))
            {
                if (true.Equals(data.Value))
                {
                    Invoke();
                }
            }

            if (Variables.TryGetValue("value", out data) && data.DataType == DataType.Object)
            {
                return (UnityEngine.Object)data.Value;
            }

            return null;
        }

        /// <summary>
        /// Unlike the typed variants, returns "value" whatever its DataType, or null when it is
        /// absent.
        /// </summary>
        public object GetDefaultVariable()
        {
            DataNode data;

            if (Variables.TryGetValue("invoke", out data))
            {
                if (true.Equals(data.Value))
                {
                    Invoke();
                }
            }

            if (Variables.TryGetValue("value", out data))
            {
                return data.Value;
            }

            return null;
        }

        /// <summary>
        /// Same pattern for Vector2, with Vector2.zero as the fallback.
        /// </summary>
        public Vector2 GetDefaultVector2Variable()
        {
            DataNode data;

            if (Variables.TryGetValue("invoke", out data))
            {
                if (true.Equals(data.Value))
                {
                    Invoke();
                }
            }

            if (Variables.TryGetValue("value", out data) && data.DataType == DataType.Vector2)
            {
                return (Vector2)data.Value;
            }

            return Vector2.zero;
        }

        /// <summary>
        /// Same pattern for Vector3, with Vector3.zero as the fallback.
        /// </summary>
        public Vector3 GetDefaultVector3Variable()
        {
            DataNode data;

            if (Variables.TryGetValue("invoke", out data))
            {
                if (true.Equals(data.Value))
                {
                    Invoke();
                }
            }

            if (Variables.TryGetValue("value", out data) && data.DataType == DataType.Vector3)
            {
                return (Vector3)data.Value;
            }

            return Vector3.zero;
        }

        /// <summary>
        /// Same pattern for Vector4, with Vector4.zero as the fallback.
        /// </summary>
        public Vector4 GetDefaultVector4Variable()
        {
            DataNode data;

            if (Variables.TryGetValue("invoke", out data))
            {
                if (true.Equals(data.Value))
                {
                    Invoke();
                }
            }

            if (Variables.TryGetValue("value", out data) && data.DataType == DataType.Vector4)
            {
                return (Vector4)data.Value;
            }

            return Vector4.zero;
        }

        /// <summary>
        /// Same pattern for Color; the fallback new Color() has every component at zero.
        /// </summary>
        public Color GetDefaultColorVariable()
        {
            DataNode data;

            if (Variables.TryGetValue("invoke", out data))
            {
                if (true.Equals(data.Value))
                {
                    Invoke();
                }
            }

            if (Variables.TryGetValue("value", out data) && data.DataType == DataType.Color)
            {
                return (Color)data.Value;
            }

            return new Color();
        }

        /// <summary>
        /// Returns a variable's value. List variables instead return the result of invoking their
        /// DataNode, not the stored Value. An unknown name yields null.
        /// </summary>
        [DoToLua]
        public object GetVariable(string name)
        {
            DataNode data;

            if (Variables.TryGetValue(name, out data))
            {
                if (data.DataType == DataType.IList)
                {
                    return data.Invoke();
                }

                return data.Value;
            }

            return null;
        }

        /// <summary>
        /// DataType.Unknown for names not present.
        /// </summary>
        [DoToLua]
        public DataType GetVariableType(string name)
        {
            DataNode data;

            if (Variables.TryGetValue(name, out data))
            {
                return data.DataType;
            }

            return DataType.Unknown;
        }

        /// <summary>
        /// Falls back to typeof(object) for names not present.
        /// </summary>
        public Type GetVariableSystemType(string name)
        {
            DataNode data;

            if (Variables.TryGetValue(name, out data))
            {
                return data.ReturnType;
            }

            return typeof(object);
        }

        /// <summary>
        /// Replaces a list variable's elements with nodes built from an enumerable, recursing into
        /// nested lists. Each item is mapped by its runtime type through DataValue.GetDataType.
        /// Null becomes an Empty node; an IList type becomes a nested list node filled the same
        /// way; a recognized type has its value set directly; an unrecognized type goes through
        /// DefaultSystemObject. For example {null, innerList} gives an Empty node and a list node
        /// whose children come from innerList.
        /// </summary>
        private void AddListToVar(DataNode data, System.Collections.IEnumerable l)
        {
            data.List.Clear();

            foreach (var item in l)
            {
                if (item == null)
                {
                    data.List.Add(new DataNode(this).Default(DataType.Empty));
                }
                else
                {
                    Type type = item.GetType();
                    DataType dType = DataValue.GetDataType(type);

                    if (dType != DataType.Unknown)
                    {
                        DataNode node = new DataNode(this);

                        if (dType == DataType.IList)
                        {
                            node.DefaultList(type);
                            AddListToVar(node, item as System.Collections.IEnumerable);
                        }
                        else
                        {
                            node.SetValueUnsafe(dType, item);
                        }

                        data.List.Add(node);
                    }
                    else
                    {
                        data.List.Add(new DataNode(this).DefaultSystemObject(item));
                    }
                }
            }
        }

        /// <summary>
        /// Each of these setters writes only when the variable exists and already has the matching
        /// DataType; otherwise the call does nothing and raises no error.
        /// </summary>
        [DoToLua]
        public void SetObject(string name, UnityEngine.Object val)
        {
            DataNode data;

            if (Variables.TryGetValue(name, out data) && data.DataType == DataType.Object)
            {
                data.SetValueWithoutCheck(val);
            }
        }

        /// <summary>
        /// Converts the double to the variable's numeric type. The int cast truncates toward zero,
        /// so 2.9 stores 2 and -2.9 stores -2, and the float cast keeps only about seven
        /// significant digits. Variables of other types are left untouched.
        /// </summary>
        [DoToLua]
        public void SetNumber(string name, double num)
        {
            DataNode data;

            if (Variables.TryGetValue(name, out data))
            {
                if (data.DataType == DataType.Float)
                {
                    data.SetValueWithoutCheck((float)num);
                }
                else if (data.DataType == DataType.Integer)
                {
                    data.SetValueWithoutCheck((int)num);
                }
                else if (data.DataType == DataType.Double)
                {
                    data.SetValueWithoutCheck(num);
                }
            }


        }

        [DoToLua]
        public void SetString(string name, string obj)
        {
            DataNode data;

            if (Variables.TryGetValue(name, out data) && data.DataType == DataType.String)
            {
                data.SetValueWithoutCheck(obj);
            }
        }

        [DoToLua]
        public void SetBool(string name, bool val)
        {
            DataNode data;

            if (Variables.TryGetValue(name, out data) && data.DataType == DataType.Boolean)
            {
                data.SetValueWithoutCheck(val);
            }
        }

        /// <summary>
        /// Like SetVariable, but a non-list value goes through SetValueAndCastType. For a list
        /// variable the value must be enumerable, and anything else is ignored; a string, being
        /// IEnumerable, is taken as a list of its characters.
        /// </summary>
        [DoToLua]
        public void TypeCastSetVariable(string name, object obj)
        {
            DataNode data;

            if (Variables.TryGetValue(name, out data))
            {
                if (data.DataType == DataType.IList)
                {
                    System.Collections.IEnumerable enumerable = obj as System.Collections.IEnumerable;

                    if (enumerable != null)
                    {
                        AddListToVar(data, enumerable);
                    }
                }
                else
                {
                    data.SetValueAndCastType(obj);
                }


            }
        }

        /// <summary>
        /// For non-list variables the value is stored with SetValueWithoutCheck whatever the
        /// variable's DataType. List variables get their elements rebuilt by AddListToVar.
        /// </summary>
        [DoToLua]
        public void SetVariable(string name, object obj)
        {
            DataNode data;

            if (Variables.TryGetValue(name, out data))
            {
                if (data.DataType == DataType.IList)
                {
                    System.Collections.IEnumerable enumerable = obj as System.Collections.IEnumerable;

                    if (enumerable != null)
                    {
                        AddListToVar(data, enumerable);
                    }
                }
                else
                {
                    data.SetValueWithoutCheck(obj);
                }
            }
        }

        /// <summary>
        /// These overloads are chosen at compile time for float and int arguments. Unlike the
        /// object overload, they write only when the DataType matches exactly.
        /// </summary>
        public void SetVariable(string name, float val)
        {
            DataNode data;

            if (Variables.TryGetValue(name, out data) && data.DataType == DataType.Float)
            {
                data.SetValueWithoutCheck(val);
            }
        }

        public void SetVariable(string name, int val)
        {
            DataNode data;

            if (Variables.TryGetValue(name, out data) && data.DataType == DataType.Integer)
            {
                data.SetValueWithoutCheck(val);
            }
        }

        /// <summary>
        /// Copies the current names into a new array, so later changes to Variables do not affect
        /// it; the order follows the dictionary's enumeration.
        /// </summary>
        [DoToLua]
        public string[] GetAllVariables()
        {
            var names = Variables.Keys;
            string[] strings = new string[names.Count];
            names.CopyTo(strings, 0);
            return strings;
        }

        /// <summary>
        /// Private and not marked SerializeField, so it starts false for every instance, letting
        /// Init do its work once per instance.
        /// </summary>
        private bool inited = false;

        /// <summary>
        /// One-time setup run from Awake: creates the local-variable stacks, resets and revalidates
        /// each list variable, then the root. The Invoke methods run Root only when
        /// Root.ValidChecked and Root.IsValid hold, so they depend on this step. Repeated calls do
        /// nothing.
        /// </summary>
        [DoToLua]
        public void Init()
        {
            if (!inited)
            {
                LocalVariables = new Dictionary<string, Stack>();

                foreach (var item in Variables)
                {
                    if (item.Value.DataType == DataType.IList)
                    {
                        item.Value.ResetValidCheck();
                        item.Value.Validate();
                    }
                }


                Root.ResetValidCheck();
                Root.Validate();
                inited = true;
            }
        }



        /// <summary>
        /// Control-flow flags that running nodes set and test. Break, Leave and Continue raise
        /// them, and the Resume methods lower them. The Invoke entry points reset only m_leaving,
        /// so m_breaking and m_continuing keep their state between runs until resumed.
        /// </summary>
        private bool m_breaking = false;

        public void Break()
        {
            m_breaking = true;
        }

        public void ResumeBreak()
        {
            m_breaking = false;
        }

        private bool m_leaving = false;

        public void Leave()
        {
            m_leaving = true;
        }

        public void ResumeLeave()
        {
            m_leaving = false;
        }

        private bool m_continuing = false;

        public void Continue()
        {
            m_continuing = true;
        }

        public void ResumeContinue()
        {
            m_continuing = false;
        }

        public bool IsBreaking
        {
            get
            {
                return m_breaking;
            }
        }

        public bool IsLeaving
        {
            get
            {
                return m_leaving;
            }
        }

        public bool IsContinuing
        {
            get
            {
                return m_continuing;
            }
        }

        /// <summary>
        /// True while a break or a leave is pending; LeavingOrBreakingOrContinuing also counts a
        /// pending continue.
        /// </summary>
        public bool LeavingOrBreaking
        {
            get
            {
                return m_breaking || m_leaving;
            }
        }

        public bool LeavingOrBreakingOrContinuing
        {
            get
            {
                return m_continuing || m_breaking || m_leaving;
            }
        }

        #region Unity Live Cycle

        /// <summary>
        /// Passes the serialized animationValue to Invoke(float), which writes it into "t" and runs
        /// the program when "t" is a Float variable.
        /// </summary>
        private void OnDidApplyAnimationProperties()
        {
            Invoke(animationValue);
        }

        /// <summary>
        /// Awake runs Init before Start or any update callback, so the program is validated before
        /// it is first invoked.
        /// </summary>
        private void Awake()
        {
            Init();
        }

        private void Start()
        {
            // For example, UpdateMode with Update and LateUpdate set runs the program twice a
            // frame, with IsOnUpdate true during the first run and IsOnLateUpdate true during the
            // second.
            if ((UpdateMode & UpdateMode.Start) != 0)
            {
                currentUpdateMode = UpdateMode.Start;
                Invoke();
            }
        }

        private void Update()
        {
            if ((UpdateMode & UpdateMode.Update) != 0)
            {
                currentUpdateMode = UpdateMode.Update;
                Invoke();
            }
        }

        private void FixedUpdate()
        {
            if ((UpdateMode & UpdateMode.FixedUpdate) != 0)
            {
                currentUpdateMode = UpdateMode.FixedUpdate;
                Invoke();
            }
        }

        private void LateUpdate()
        {
            if ((UpdateMode & UpdateMode.LateUpdate) != 0)
            {
                currentUpdateMode = UpdateMode.LateUpdate;
                Invoke();
            }
        }

        /// <summary>
        /// These report which callback last started a run, read from currentUpdateMode.
        /// </summary>
        public bool IsOnStart()
        {
            return currentUpdateMode == UpdateMode.Start;
        }

        public bool IsOnUpdate()
        {
            return currentUpdateMode == UpdateMode.Update;
        }

        public bool IsOnFixedUpdate()
        {
            return currentUpdateMode == UpdateMode.FixedUpdate;
        }

        public bool IsOnLateUpdate()
        {
            return currentUpdateMode == UpdateMode.LateUpdate;
        }
        #endregion


        #region Proxy Functions

        /// <summary>
        /// Static method whose call yields null.
        /// </summary>
        public static object Null()
        {
            return null;
        }

        #endregion
        #region Animation Curve Methods

        /// <summary>
        /// The getter reads "t" when it is a Float and returns 0 otherwise; it never reads
        /// animationValue. The setter runs the program through Invoke(float) with the new value.
        /// </summary>
        public float AnimationValue
        {
            get
            {
                if (GetVariableType("t" ) == DataType.Float)
                {
                    return (float)GetVariable("t");
                }

                return 0;
            }

            set
            {
                Invoke(value);
            }
        }


        /// <summary>
        /// Runs the program with "t" set to t, and also sets "state" when that variable exists as
        /// an enum of type RunState. Without a Float variable "t" nothing is written and the
        /// program does not run, even if "state" exists.
        /// </summary>
        [DoToLua]
        public void Invoke(float t, RunState state)
        {
            m_leaving = false;
            DataNode data;

            if (Variables.TryGetValue("t", out data) && data.DataType == DataType.Float)
            {
                data.SetValueWithoutCheck(t);

                if (Variables.TryGetValue("state", out data) && data.DataType == DataType.Enum && data.ReturnType == typeof(RunState))
                {
                    data.SetValueWithoutCheck(state);
                }

                if (Root.ValidChecked && Root.IsValid)
                {
                    Root.Invoke();
                }
            }
        }

        /// <summary>
        /// The single-value Invoke overloads below follow one rule. Each writes its argument into a
        /// variable with a fixed name ("s", "b", "i", "Target", "t") only if that variable exists
        /// with the matching DataType, and runs Root only in that case.
        /// </summary>
        [DoToLua]
        public void Invoke(string s)
        {
            m_leaving = false;
            DataNode data;

            if (Variables.TryGetValue("s", out data) && data.DataType == DataType.String)
            {
                data.SetValueWithoutCheck(s);

                if (Root.ValidChecked && Root.IsValid)
                {
                    Root.Invoke();
                }
            }
        }

        [DoToLua]
        public void Invoke(bool b)
        {
            m_leaving = false;
            DataNode data;

            if (Variables.TryGetValue("b", out data) && data.DataType == DataType.Boolean)
            {
                data.SetValueWithoutCheck(b);

                if (Root.ValidChecked && Root.IsValid)
                {
                    Root.Invoke();
                }
            }
        }

        /// <summary>
        /// Integer counterpart using the variable "i".
        /// </summary>
        public void Invoke(int i)
        {
            m_leaving = false;
            DataNode data;

            if (Variables.TryGetValue("i", out data) && data.DataType == DataType.Integer)
            {
                data.SetValueWithoutCheck(i);

                if (Root.ValidChecked && Root.IsValid)
                {
                    Root.Invoke();
                }
            }
        }

        [DoToLua]
        public void InvokeTarget(UnityEngine.Object Target)
        {
            m_leaving = false;
            DataNode data;

            if (Variables.TryGetValue("Target", out data) && data.DataType == DataType.Object)
            {
                data.SetValueWithoutCheck(Target);

                if (Root.ValidChecked && Root.IsValid)
                {
                    Root.Invoke();
                }
            }
        }

        public void Invoke(float t)
        {

            m_leaving = false;
            DataNode data;

            if (Variables.TryGetValue("t", out data) && data.DataType == DataType.Float)
            {
                data.SetValueWithoutCheck(t);

                if (Root.ValidChecked && Root.IsValid)
                {
                    Root.Invoke();
                }
            }
        }

        /// <summary>
        /// Tries "t" as a Float first, then "i" as an Integer, and writes to the first one that
        /// exists. With neither, it returns without running. For example, 2.7 with only an Integer
        /// "i" stores 2.
        /// </summary>
        [DoToLua]
        public void Invoke(double num)
        {
            m_leaving = false;
            DataNode data;

            if (Variables.TryGetValue("t", out data) && data.DataType == DataType.Float)
            {
                data.SetValueWithoutCheck((float)num);
            }
            else if (Variables.TryGetValue("i", out data) && data.DataType == DataType.Integer)
            {
                data.SetValueWithoutCheck((int)num);
            }
            else
            {
                return;
            }

            if (Root.ValidChecked && Root.IsValid)
            {
                Root.Invoke();
            }
        }

        /// <summary>
        /// These write to the variable "val" through SetValueAndCastType whatever its current
        /// DataType, so any existing "val" lets the program run.
        /// </summary>
        [DoToLua]
        public void InvokeV2(Vector2 val)
        {
            m_leaving = false;
            DataNode data;

            if (Variables.TryGetValue("val", out data))
            {
                data.SetValueAndCastType(val);

                if (Root.ValidChecked && Root.IsValid)
                {
                    Root.Invoke();
                }
            }
        }

        [DoToLua]
        public void InvokeV3(Vector3 val)
        {
            m_leaving = false;
            DataNode data;

            if (Variables.TryGetValue("val", out data))
            {
                data.SetValueAndCastType(val);

                if (Root.ValidChecked && Root.IsValid)
                {
                    Root.Invoke();
                }
            }
        }

        [DoToLua]
        public void InvokeV4(Vector4 val)
        {
            m_leaving = false;
            DataNode data;

            if (Variables.TryGetValue("val", out data))
            {
                data.SetValueAndCastType(val);

                if (Root.ValidChecked && Root.IsValid)
                {
                    Root.Invoke();
                }
            }
        }

        [DoToLua]
        public void InvokeBaseEventData(UnityEngine.EventSystems.BaseEventData val)
        {
            m_leaving = false;
            DataNode data;

            if (Variables.TryGetValue("val", out data))
            {
                data.SetValueAndCastType(val);

                if (Root.ValidChecked && Root.IsValid)
                {
                    Root.Invoke();
                }
            }
        }

        [DoToLua]
        public void InvokeValue(object val)
        {
            m_leaving = false;
            DataNode data;

            if (Variables.TryGetValue("val", out data))
            {
                data.SetValueAndCastType(val);

                if (Root.ValidChecked && Root.IsValid)
                {
                    Root.Invoke();
                }
            }
        }
        #endregion

        /// <summary>
        /// Drops every local stack, including values pushed by a run still in progress.
        /// </summary>
        [DoToLua]
        public void ClearLocalVariableCache()
        {
            LocalVariables.Clear();
        }

        /// <summary>
        /// Makes obj available as the local "obj" for this run and pops it afterwards. A nested
        /// InvokeObject therefore sees its own value, and the outer value is back on top once the
        /// nested call returns.
        /// </summary>
        [DoToLua]
        public void InvokeObject(object obj)
        {
            m_leaving = false;
            PushLocal("obj", obj);

            if (Root.ValidChecked && Root.IsValid)
            {
                Root.Invoke();
            }

            PopLocal("obj");
        }

        #region Proxy struct to invoke commands from MonoBehaviours


        /// <summary>
        /// Differently named one-argument wrappers over the Invoke overloads. InvokeDouble goes
        /// through Invoke(double), which falls back from "t" to "i".
        /// </summary>
        public void InvokeBool(bool b)
        {
            Invoke(b);
        }

        public void InvokeStr(string s)
        {
            Invoke(s);
        }

        public void InvokeInt(int i)
        {
            Invoke(i);
        }

        public void InvokeDouble(double t)
        {
            Invoke(t);
        }

        public void InvokeFloat(float t)
        {
            Invoke(t);
        }

        public void InvokeSimple()
        {
            Invoke();
        }

        #endregion

        /// <summary>
        /// Runs the program without setting any input variable, first clearing a pending leave like
        /// the other entry points.
        /// </summary>
        [DoToLua]
        public void Invoke()
        {
            m_leaving = false;

            if (Root.ValidChecked && Root.IsValid)
            {
                Root.Invoke();
            }
        }
    }
}
