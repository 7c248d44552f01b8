/*
 * Builds a command node that creates an object by calling a public instance constructor through
 * reflection. Default sets the Type, MakeGeneric closes an open generic, and Bind or the
 * Constructor property picks a constructor. InitValue then makes one default child per parameter.
 * Validate checks the children and sizes the argument buffer, and Invoke evaluates the children
 * into that buffer and calls the constructor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;



namespace BelteMex.ProgramTool.Command
{
	/// <summary>
	/// Serializable string form of the node, with parameters held as CommandRef entries.
	/// </summary>
	[Serializable]
	public class ConstructorValue : BaseCommandValue
	{
		public string Type;
		public string[] GenericTypes;
		public string ConstructorFullName;
		public CommandRef[] ParametrRef;
	}

	public class ConstructorNode : CommandNode
	{
		#region override
		public ConstructorNode (ICommandProgram program) : base(program)
		{

		}
			

		public Type Type;
		public List<Type> GenericTypes = new List<Type> ();
		private ConstructorInfo ctr = null;
		/// <summary>
		/// A non-null value is taken only when its ReflectedType equals Type, and any other value
		/// is ignored. Setting the same value again still runs Construct while the node is not yet
		/// constructed.
		/// </summary>
		public ConstructorInfo Constructor
		{
			get{ return this.ctr; }
			set
			{
				if (this.ctr != value || (!this.constructed)) {
					if (value != null) {
						if (value.ReflectedType == this.Type) {
							this.ctr = value;
							Construct ();
						}
					} else {
						this.ctr = null;
						Construct ();
					}						
				}
			}
		}
		/// <summary>
		/// Argument buffer that only Validate allocates, once the constructor and parameter count
		/// check out. Invoke fills it in place, so Validate must run before Invoke.
		/// </summary>
		private object[] paramList;
		public List<CommandNode> Parameters = new List<CommandNode>();


		public ConstructorNode Default (Type type)
		{
			if (type == null) {
				return this.Default ();
			}
			this.Type = type;
			this.ctr = null;
			this.ReturnType = type;
			this.Construct ();
			return this;
		}


		public ConstructorNode Default ()
		{
			this.Type = typeof(object);
			this.ctr = null;
			this.ReturnType = typeof(object);
			this.Construct ();
			return this;
		}


		/// <summary>
		/// Picks the public instance constructor whose ToString text equals fullname, such as "Void
		/// .ctor(Int32)", and clears it when nothing matches. Open generic types return before any
		/// lookup.
		/// </summary>
		public void Bind (string fullname)
		{
			if (this.Type.IsGenericTypeDefinition == true)
				return;

			ConstructorInfo[] _infos = this.Type.GetConstructors (BindingFlags.Instance | BindingFlags.Public);

			int _index = -1;
			for (int i = 0; i < _infos.Length; i++) {
				if (_infos [i].ToString () == fullname) {
					_index = i;
					break;
				}
			}

			if (_index >= 0) {
				this.ctr = _infos [_index];
				this.ReturnType = this.Type;
			} else {
				this.ctr = null;
				this.ReturnType = this.Type;
			}
		}


		/// <summary>
		/// Closes an open generic with GenericTypes, so List&lt;&gt; with [int] becomes
		/// List&lt;int&gt; in both Type and ReturnType. It returns true for non-generic or already
		/// closed types. It returns false while any slot is null or when MakeGenericType throws.
		/// </summary>
		public bool MakeGeneric ()
		{
			this.ReturnType = this.Type;

			if (this.Type.IsGenericType == false)
				return true;

			if (this.Type.IsGenericTypeDefinition == false)
				return true;

			for (int i = 0; i < this.GenericTypes.Count; i++) {
				if (this.GenericTypes [i] == null) {
					return false;
				}
			}
			try{	
				var _closedType = this.Type.MakeGenericType (this.GenericTypes.ToArray ());
				if (_closedType != null) {
					this.Type = _closedType;
					this.ReturnType = _closedType;
					return true;
				} else {
					return false;
				}
			} catch (Exception) {
				return false;
			}
		}



		/// <summary>
		/// Adds one default DataNode per parameter, in order. Unknown parameter types get an empty
		/// node, and enums get a node of that enum type.
		/// </summary>
		private void initMethod ()
		{
			ParameterInfo[] _paramters = this.ctr.GetParameters ();
			for (int i = 0; i < _paramters.Length; i++) {
				var _dt = DataValue.GetDataType (_paramters [i].ParameterType);
				if (_dt == DataType.Unknown) {
					this.Parameters.Add (new DataNode (this.program).Default (DataType.Empty));
				} else if (_dt == DataType.Enum) {
					this.Parameters.Add (new DataNode (this.program).DefaultEnum (_paramters [i].ParameterType));
				} else {
					this.Parameters.Add (new DataNode (this.program).Default (_dt));
				}
			}

			this.ReturnType = this.Type;
		}


		/// <summary>
		/// Rebuilds the children for the current Type and constructor. An open generic gets one
		/// null slot per type argument, so Dictionary&lt;,&gt; gets two, to be filled before
		/// MakeGeneric.
		/// </summary>
		public void InitValue ()
		{
			if (this.Type.IsGenericTypeDefinition == true) {
				this.GenericTypes.Clear ();
				this.Parameters.Clear ();

				Type[] _arguments = this.Type.GetGenericArguments ();
				for (int i = 0; i < _arguments.Length; i++) {
					this.GenericTypes.Add (null);
				}
				this.ReturnType = this.Type;
			} else if (this.ctr == null) {
				this.Parameters.Clear ();
				this.ReturnType = this.Type;
			} else {
				this.Parameters.Clear ();
				this.initMethod ();				
			}

			this.Construct ();
		}


		public override System.Collections.Generic.IEnumerable<BaseNode> Children
		{
			get
			{
				for (int i = 0; i < this.Parameters.Count; i++) {
					yield return Parameters [i];
				}
			}
		}


		public override RefType NodeType
		{
			get{return RefType.Constructor;}
		}


		public override void Construct()
		{
			this.constructed = true;
		}


		public override object Invoke()
		{
			if (this.ctr != null) {
				for (int i = 0; i < this.paramList.Length; i++) {
					this.paramList [i] = this.Parameters [i].Invoke ();
				}

				return ctr.Invoke (this.paramList);
			}
			return null;
		}


		/// <summary>
		/// Runs once until validChecked is reset. The child count must equal the parameter count,
		/// and each child's ReturnType must be assignable to its parameter. A null-object child is
		/// still accepted for UnityEngine.Object parameters.
		/// </summary>
		public override void Validate()
		{
			base.Validate ();
			if (this.constructed && (!this.validChecked)) {
				if (this.ctr != null) {
					valid = true;
					ParameterInfo[] _paramters = this.ctr.GetParameters ();
					if (_paramters.Length == this.Parameters.Count) {
						for (int i = 0; i < this.Parameters.Count; i++) {
							if (typeof(UnityEngine.Object).IsAssignableFrom (_paramters [i].ParameterType) && DataNode.IsNullObject (this.Parameters [i]))
								continue;
							
							if (!_paramters [i].ParameterType.IsAssignableFrom (this.Parameters [i].ReturnType)) {
								this.valid = false;
							}
						}
						this.paramList = new object[this.Parameters.Count];
					} else {
						this.valid = false;
					}
				} else {
					this.valid = false;
				}
				this.validChecked = true;
			}
		}


		/// <summary>
		/// Shares Type and constructor, copies the generic list and deep-clones the children.
		/// validChecked is false, so the copy must be validated to get its own buffer.
		/// </summary>
		public override CommandNode Clone ()
		{
			ConstructorNode _newNode = new ConstructorNode (this.program);
			_newNode.constructed = true;
			_newNode.validChecked = false;
			_newNode.ReturnType = this.ReturnType;

			_newNode.Type = this.Type;
			_newNode.ctr = this.ctr;
			_newNode.GenericTypes.AddRange (this.GenericTypes);
			for (int i = 0; i < this.Parameters.Count; i++) {
				_newNode.Parameters.Add (this.Parameters [i].Clone());
			}
			return _newNode;
		}
		#endregion
	}
}
