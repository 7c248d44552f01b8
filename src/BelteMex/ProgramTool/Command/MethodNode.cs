/*
 * Calls a reflected method on the value of the Object node or, when that node is a DataNode
 * holding a Type, as a static method of that type. A method is found by Bind or set through
 * Method, a generic definition gets its type arguments through GenericTypes and MakeGeneric, and
 * InitValue then creates one default DataNode per parameter. Validate checks the target and
 * argument types and prepares the ref/out flags and the argument array that Invoke reuses, so
 * Invoke needs Validate to have run first. Invoke evaluates the target and each parameter node,
 * calls the method and writes ref and out results back to program variables.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace BelteMex.ProgramTool.Command
{
    // 方法，包括属性、域的获取和设置
    public class MethodNode : CommandNode
    {
        /// <summary>
        /// Replaced by its constructed form after a successful MakeGeneric.
        /// </summary>
        private System.Reflection.MethodInfo method;
        public CommandNode Object;      // 在作用域前，必须为Data2 结果为Type时认为静态函数
        public List<Type> GenericTypes = new List<Type>();
        public List<CommandNode> Parameters = new List<CommandNode>();

        /// <summary>
        /// Set by Validate only when some parameter is ref or out, with one flag per parameter;
        /// null means Invoke takes the plain path.
        /// </summary>
        private bool[] byrefList;
        private bool[] isoutList;
        /// <summary>
        /// Argument array allocated by Validate and refilled on every Invoke; it is null until
        /// Validate reaches it.
        /// </summary>
        private object[] paramList;

        public MethodNode(ICommandProgram program) : base(program)
        {
        }

        /// <summary>
        /// Setting a method rebuilds neither Parameters nor ReturnType; InitValue does that.
        /// </summary>
        public System.Reflection.MethodInfo Method
        {
            get { return method; }
            set
            {
                if (method != value || !constructed)
                {
                    method = value;
                    Construct();
                }
            }
        }

        /// <summary>
        /// Starts with a null Unity object as target and no method, so ReturnType is object until a
        /// method is bound.
        /// </summary>
        public MethodNode Default()
        {
            Object = new DataNode(program).Default(DataType.Object);
            method = null;
            ReturnType = typeof(object);
            Construct();
            return this;
        }

        /// <summary>
        /// Matches fullname against MethodInfo.ToString(), the reflection signature text such as
        /// "Void SetActive(Boolean)". Only public methods are searched: static ones when Object
        /// holds a Type, instance ones of Object.ReturnType otherwise. The first match wins; no
        /// match leaves method null and ReturnType object. Parameters are not touched, so InitValue
        /// has to follow.
        /// </summary>
        public void Bind(string fullname)	// GameObjectY.GameObject.get_active()
        {
            // 寻找静态函数
            Type type = DataNode.AsType(Object);
            bool isstatic;
            if (type == null)
            {
                type = Object.ReturnType;
                isstatic = false;
            }
            else
                isstatic = true;

            System.Reflection.MethodInfo[] methods = type.GetMethods(System.Reflection.BindingFlags.Public |
                (isstatic ? System.Reflection.BindingFlags.Static : System.Reflection.BindingFlags.Instance));
            int mi = -1;
            for (int i = 0; i < methods.Length; i++)
            {
                if (methods[i].ToString() == fullname)
                {
                    mi = i;
                    break;
                }
            }
            if (mi >= 0)
            {
                method = methods[mi];
                
                // An open generic return type such as T is reported as object until MakeGeneric
                // substitutes it.
                if (method.ReturnType.IsGenericParameter)
                    ReturnType = typeof(object);
                else
                    ReturnType = method.ReturnType;
            }
            else
            {
                method = null;
                ReturnType = typeof(object);
            }
        }

        /// <summary>
        /// 尝试构造一个泛型处理过的函数
        /// </summary>
        /// <returns>只有在所有泛型絮叨处理过时才为成功</returns>
        public bool MakeGeneric()
        {
            // Fails while any slot in GenericTypes is null. A count that differs from the method's
            // type parameters, a type that breaks a constraint, or a method that is not a generic
            // definition makes MakeGenericMethod throw, which is turned into false.
            if (method == null) // 或Method已不是泛型
                return false;

            for (int i = 0; i < GenericTypes.Count; i++)
            {
                if (GenericTypes[i] == null)
                    return false;
            }
            try
            {
                var m = method.MakeGenericMethod(GenericTypes.ToArray());
                if (m != null)
                {
                    // Replaces the definition, so the next InitValue takes the constructed-method
                    // branch and builds Parameters.
                    method = m;
                    ReturnType = method.ReturnType;
                    return true;
                }
                else
                {
                    ReturnType = typeof(object);
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        /// <summary>
        /// Appends one default DataNode per parameter without clearing Parameters, so callers clear
        /// it first; types DataValue.GetDataType does not know get an Empty placeholder.
        /// </summary>
        private void initMethod() {
            System.Reflection.ParameterInfo[] parameters = method.GetParameters();
            for (int i = 0; i < parameters.Length; i++)
            {
                DataType datatype = DataValue.GetDataType( parameters[ i ].ParameterType );
                if ( datatype == DataType.Unknown )
                {
                    Parameters.Add( new DataNode( program ).Default(DataType.Empty) );
                }
                else if ( datatype == DataType.Enum )
                {
                    Parameters.Add( new DataNode( program ).DefaultEnum( parameters[ i ].ParameterType ) );
                }
                else if ( datatype == DataType.IList )
                {
                    Parameters.Add( new DataNode( program ).DefaultList( parameters[ i ].ParameterType ) );
                }
                else
                {
                    Parameters.Add( new DataNode( program ).Default( datatype ) );
                }
            }
            ReturnType = method.ReturnType;
        }

        /// <summary>
        /// Rebuilds Parameters and GenericTypes for the current method. A generic definition only
        /// gets one null GenericTypes slot per type parameter, e.g. two for Method&lt;TKey,
        /// TValue&gt;, and no parameters; a constructed generic method keeps GenericTypes, so the
        /// chosen type arguments stay.
        /// </summary>
        public void InitValue()
        {
            if (method == null)
            {
                Parameters.Clear();
                GenericTypes.Clear();
                ReturnType = typeof(object);
            }
            else if (method.IsGenericMethod)
            {
                Parameters.Clear();
                if (method.IsGenericMethodDefinition)
                {
                    // 是泛型定义函数，只记录泛型数函
                    // 不匹配编辑器属性
                    GenericTypes.Clear();
                    if (method.ReturnType.IsGenericParameter)
                        ReturnType = typeof(object);
                    else
                        ReturnType = method.ReturnType;
                    
                    Type[] types = method.GetGenericArguments();
                    for (int i = 0; i < types.Length; i++)
                        GenericTypes.Add(null);
                }
                else
                {
                    // 是已构造的泛型方法
                    // 像非泛型一样初始化
                    initMethod();

                }
            }
            else
            {
                Parameters.Clear();
                GenericTypes.Clear();

                initMethod();
            }
            Construct();
        }

        /// <summary>
        /// Target and parameters are evaluated on every call, target first. For a static call the
        /// target evaluates to the Type, which MethodInfo.Invoke ignores for static methods. An
        /// exception from the called method reaches the caller wrapped in
        /// TargetInvocationException.
        /// </summary>
        public override object Invoke()
        {
            if (method != null)
            {
                // Example: int.TryParse(string, out int) with Object holding typeof(int) gives
                // byrefList [false, true] and isoutList [false, true]; the out slot is not
                // evaluated, and after the call the parsed number is written to the variable named
                // by the second node.
                if (byrefList != null)
                {
                    // 带有对参数的引用
                    object instance = Object.Invoke();
                    for (int i = 0; i < paramList.Length; i++)
                    {
                        // Out-only parameters skip evaluation because the method ignores their
                        // input; plain ref parameters pass the variable's current value in.
                        if (!(byrefList[i] && isoutList[i]))
                            paramList[i] = Parameters[i].Invoke();
                    }
                    object result = method.Invoke(instance, paramList);
                    for (int i = 0; i < paramList.Length; i++)
                    {
                        if (byrefList[i])
                        {
                            // Validate only accepts variable nodes for by-ref arguments, so the
                            // cast finds a name.
                            VariableNode node = Parameters[i] as VariableNode;
                            program.SetVariable(node.Name, paramList[i]);
                        }
                    }
                    return result;
                }
                else
                {
                    // 不带有对参数的引用
                    object instance = Object.Invoke();
                    for (int i = 0; i < paramList.Length; i++)
                    {
                        paramList[i] = Parameters[i].Invoke();
                    }
                    return method.Invoke(instance, paramList);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Recomputes the ref/out flags and the argument array each time the node is checked again.
        /// The target must fit: an instance method's declaring type must accept Object.ReturnType,
        /// and a static one must be declared on exactly the Type held by Object.
        /// </summary>
        public override void Validate()
        {
            base.Validate();
            if (constructed && !validChecked)
            {
                bool valid = true;
                if (method != null)
                {
                    var staticType = DataNode.AsType(Object);
                    if (staticType == null)
                    {
                        if (!method.DeclaringType.IsAssignableFrom(Object.ReturnType))    // 被绑定到实例，类型不匹配
                            valid = false;
                    }
                    else
                    {
                        if (method.DeclaringType != staticType)	// 静态绑形至非法类型
                            valid = false;
                    }

                    if (valid)
                    {
                        // An open generic definition cannot be called, so the node stays invalid
                        // until MakeGeneric succeeds.
                        if (method.IsGenericMethodDefinition)	// 是个泛型定义
                            valid = false;
                        else
                        {
                            System.Reflection.ParameterInfo[] parameters = method.GetParameters();
                            byrefList = null;
                            isoutList = null;
                            if (parameters.Length == Parameters.Count)
                            {
                                for (int i = 0; i < Parameters.Count; i++)
                                {
                                    Type paramType = parameters[i].ParameterType;
                                    
                                    // A null Unity object argument is accepted for any
                                    // UnityEngine.Object parameter although its node reports the
                                    // base type, e.g. a Transform parameter with a null object
                                    // node passes here.
                                    if (typeof(UnityEngine.Object).IsAssignableFrom(paramType) && DataNode.IsNullObject(Parameters[i]))
                                    {
                                        continue;
                                    }
                                    if (!paramType.IsAssignableFrom(Parameters[i].ReturnType))
                                    {
                                        // A ref or out parameter type such as Int32& never accepts
                                        // a plain type, so every by-ref parameter ends up here;
                                        // its node must be a variable whose type can take the
                                        // element type.
                                        if (paramType.IsByRef)
                                        {
                                            if (byrefList == null)
                                            {
                                                byrefList = new bool[Parameters.Count];
                                                isoutList = new bool[Parameters.Count];
                                            }
                                            byrefList[i] = true;
                                            isoutList[i] = parameters[i].IsOut;
                                            
                                            if (!Parameters[i].ReturnType.IsAssignableFrom(paramType.GetElementType()) ||
                                                Parameters[i].NodeType != RefType.Variable)
                                            {
                                                valid = false;
                                            }
                                        }
                                        else
                                        {
                                            valid = false;
                                        }
                                    }
                                }
                                // Allocated whenever the counts match, even when some argument is
                                // invalid.
                                paramList = new object[Parameters.Count];

                                // Only logs; validity is not affected.
                                if (!method.IsHideBySig)
                                    Debug.LogError(program.ToString() + " " + method.ToString() + ": HideBySig=false");
                            }
                            else
                            {
                                valid = false;
                            }
                        }
                    }
                }
                this.valid = valid;
                validChecked = true;
            }
        }

        /// <summary>
        /// Target first, then parameters in order.
        /// </summary>
        public override IEnumerable<BaseNode> Children
        {
            get
            {
                yield return Object;
                for (int i = 0; i < Parameters.Count; i++)
                    yield return Parameters[i];
            }
        }

        public override void Construct()
        {
            constructed = true;
        }

        public override RefType NodeType
        {
            get { return RefType.Method; }
        }

        /// <summary>
        /// The argument array and ref/out flags are not copied, so the clone must pass Validate
        /// before Invoke; target and parameters are cloned, while the method and generic types are
        /// shared.
        /// </summary>
        public override CommandNode Clone()
        {
            MethodNode node = new MethodNode(program);
            node.constructed = true;
            node.validChecked = false;
            node.ReturnType = ReturnType;
            node.Object = Object.Clone();
            node.method = method;
            node.GenericTypes.AddRange(GenericTypes);
            for (int i = 0; i < Parameters.Count; i++)
            {
                node.Parameters.Add( Parameters[ i ].Clone() );
            }
            return node;
        }
    }
}
