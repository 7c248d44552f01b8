/*
 * Builds a command node that either reads a program variable by name or, when IsSet is on,
 * evaluates a child node and writes the result to that variable. Setting Name fixes ReturnType
 * from the program's record of the variable, and IsSet creates the child. Validate checks that the
 * variable exists and that the child's type fits.
 */
using System;
using System.Collections.Generic;



namespace BelteMex.ProgramTool.Command
{
	public class VariableNode : CommandNode
	{
		#region override
		public VariableNode(ICommandProgram program) : base(program)
		{
			this.Construct ();
		}


		/// <summary>
		/// SystemObject, Object and IList variables use their actual system type as ReturnType, and
		/// other kinds map through DataNode.MapType. An unknown name clears the name and falls back
		/// to object.
		/// </summary>
		public string Name
		{
			get{ return this.name; }
			set
			{
				if (this.program.HasVariable (value)) {
					this.name = value;
					DataType _type = this.program.GetVariableType (this.name);
					if (_type == DataType.SystemObject || _type == DataType.Object || _type == DataType.IList) {
						this.ReturnType = this.program.GetVariableSystemType (this.name);
					} else {
						this.ReturnType = DataNode.MapType (_type);
					}
				} else {
					this.name = string.Empty;
					this.ReturnType = typeof(object);
				}
				// Another variable may have another type, so the node is checked again.
				this.validChecked = false;
				this.valid = false;
			}
		}


		public VariableNode Default ()
		{
			this.name = string.Empty;
			this.ReturnType = typeof(object);
			this.Construct ();
			return this;
		}


		/// <summary>
		/// Switching from off to on replaces the child with a default. That is a MethodNode for
		/// SystemObject variables, otherwise a DataNode of the variable's kind, or an empty
		/// DataNode if the variable is missing. Switching off keeps the old child but hides it from
		/// Children.
		/// </summary>
		public bool IsSet
		{
			get{ return this.isSet; }
			set
			{				
				if (value == true && this.isSet == false) {
					if (this.program.HasVariable (this.name)) {
						DataType _type = this.program.GetVariableType (this.name);
						if (_type == DataType.SystemObject) {
							this.valueToSet = new MethodNode (this.program).Default ();
						} else {
							this.valueToSet = new DataNode (this.program).Default (_type);
						}
					} else {
						this.valueToSet = new DataNode (this.program).Default (DataType.Empty);
					}
				}
				this.isSet = value;
			}
		}


		/// <summary>
		/// Only allowed in set mode and never with null, and either violation throws.
		/// </summary>
		public CommandNode ValueToSet
		{
			get{ return this.valueToSet; }
			set
			{
				if (this.isSet == true) {
					if (value == null)
						throw new NullReferenceException ("VariableNode.ValueToSet");
					this.valueToSet = value;				
					this.validChecked = false;
					this.valid = false;
				} else {
					throw new System.InvalidOperationException ("VariableNode.ValueToSet");
				}
			}
		}


		public override System.Collections.Generic.IEnumerable<BaseNode> Children
		{
			get
			{
				if (this.isSet == true) {
					yield return valueToSet;
				}
			}
		}


		public override RefType NodeType
		{
			get{return RefType.Variable;}
		}


		public override void Construct()
		{
			this.constructed = true;
		}


		/// <summary>
		/// An empty name yields null without touching the program. In set mode the written value is
		/// also the result.
		/// </summary>
		public override object Invoke()
		{
			if (string.IsNullOrEmpty (this.name))
				return null;
			if (this.isSet) {
				var _value = this.valueToSet.Invoke ();
				this.program.SetVariable (this.name, _value);
				return _value;
			} else {
				return this.program.GetVariable (this.name);
			}
		}


		public override void Validate()
		{
			base.Validate ();
			if (this.constructed && (!this.validChecked)) {
				this.valid = true;
				if (!this.program.HasVariable (name)) {
					this.valid = false;
				}
				if (isSet) {
					if (!this.ReturnType.IsAssignableFrom (this.valueToSet.ReturnType)) {
						this.valid = false;
					}
				}
				this.validChecked = true;
			}
		}


		/// <summary>
		/// The child is deep-cloned only in set mode, and validation starts fresh.
		/// </summary>
		public override CommandNode Clone ()
		{
			VariableNode _newNode = new VariableNode (this.program);
			_newNode.constructed = true;
			_newNode.validChecked = false;
			_newNode.ReturnType = this.ReturnType;

			_newNode.name = this.name;
			_newNode.isSet = this.isSet;
			if (this.isSet) {
				_newNode.valueToSet = this.valueToSet.Clone ();
			}

			return _newNode;
		}
		#endregion

		#region variables
		private string name;
		private bool isSet;
		private CommandNode valueToSet;
		#endregion
	}
}
