/*
 * Declares attributes that attach editor display settings to fields, such as a label, an
 * ExistInEditor name and an indent offset, plus per-kind options for booleans, Unity objects,
 * enums and strings. Each attribute only stores its constructor arguments in read-only properties
 * for code that reads them through reflection. MakeObjectFieldProcessAttribute targets classes and
 * structs instead of fields. ObjectInfo shows the pattern: ObjectField("Destroy Style",
 * "Destroy_Style_State", 1) sets the label, ExistInEditor and an indent offset of 1.
 */
using System;
using UnityEngine;

namespace BelteMex.ProgramTool {
	/// <summary>
	/// Carries one tag string for a field.
	/// </summary>
	[AttributeUsage (AttributeTargets.Field)]
	public class ObjectFieldTagAttribute : Attribute {
		public ObjectFieldTagAttribute (string tag)
		{
			this.Tag = tag;
		}


		public string Tag { get; private set; }
	}


	/// <summary>
	/// Stores a single integer width for a field.
	/// </summary>
	[AttributeUsage (AttributeTargets.Field)]
	public class ObjectFieldBeginHorizontalAttribute : Attribute { 
		public ObjectFieldBeginHorizontalAttribute (int width)
		{
			this.Width = width;
		}


		public int Width { get; private set; }
	}


	/// <summary>
	/// Names a method by string, and nothing here checks that the method exists.
	/// </summary>
	[AttributeUsage (AttributeTargets.Field)]
	public class UserDefinedMethodAttribute : Attribute {
		public UserDefinedMethodAttribute (string methodName)
		{
			this.MethodName = methodName;
		}


		public string MethodName { get; private set; }
	}


	/// <summary>
	/// Base for the per-kind attributes below. Every constructor sets all four properties, so
	/// anything not passed defaults to a null ExistInEditor, an empty CustomFieldName array and an
	/// indent offset of 0.
	/// </summary>
	[AttributeUsage (AttributeTargets.Field)]
	public class ObjectFieldAttribute : Attribute {
		public ObjectFieldAttribute (string labelInEditor)
		{
			this.LabelInEditor = labelInEditor;
			this.ExistInEditor = null;
			this.CustomFieldName = new string[0];
			this.IndentLevelOffset = 0;
		}


		/// <summary>
		/// A null customFieldName is stored as an empty array, so readers can iterate
		/// CustomFieldName without a null check.
		/// </summary>
		public ObjectFieldAttribute (string labelInEditor, string[] customFieldName)
		{
			this.LabelInEditor = labelInEditor;
			this.ExistInEditor = null;
			if (customFieldName == null) {
				this.CustomFieldName = new string[0];
			} else {
				this.CustomFieldName = customFieldName;
			}
			this.IndentLevelOffset = 0;
		}


		public ObjectFieldAttribute (string labelInEditor, int indentLevelOffset)
		{
			this.LabelInEditor = labelInEditor;
			this.ExistInEditor = null;
			this.CustomFieldName = new string[0];
			this.IndentLevelOffset = indentLevelOffset;
		}


		public ObjectFieldAttribute (string labelInEditor, string existInEditor, int indentLevelOffset)
		{
			this.LabelInEditor = labelInEditor;
			this.ExistInEditor = existInEditor;
			this.CustomFieldName = new string[0];
			this.IndentLevelOffset = indentLevelOffset;
		}


		/// <summary>
		/// Full overload, which the subclasses' five-argument constructors forward to.
		/// </summary>
		public ObjectFieldAttribute (string labelInEditor, string[] customFieldName, string existInEditor, int indentLevelOffset)
		{
			this.LabelInEditor = labelInEditor;
			this.ExistInEditor = existInEditor;
			if (customFieldName == null) {
				this.CustomFieldName = new string[0];
			} else {
				this.CustomFieldName = customFieldName;
			}
			this.IndentLevelOffset = indentLevelOffset;
		}


		public string LabelInEditor { get; private set; }

		public string ExistInEditor { get; private set; }

		public string[] CustomFieldName { get; private set; }

		public int IndentLevelOffset { get; private set; }
	}


	/// <summary>
	/// Adds AsFolderOut, and each constructor forwards to the matching base overload.
	/// </summary>
	[AttributeUsage (AttributeTargets.Field)]
	public class BooleanFieldAttribute : ObjectFieldAttribute {
		public BooleanFieldAttribute (string labelInEditor, bool asFolderOut) : base (labelInEditor)
		{
			this.AsFolderOut = asFolderOut;
		}

		public BooleanFieldAttribute (string labelInEditor, bool asFolderOut, string existInEditor, int indentLevelOffset) : base(labelInEditor, existInEditor, indentLevelOffset)
		{
			this.AsFolderOut = asFolderOut;
		}


		public BooleanFieldAttribute (string labelInEditor, bool asFolderOut, string[] customFieldName, string existInEditor, int indentLevelOffset) : base(labelInEditor, customFieldName, existInEditor, indentLevelOffset)
		{
			this.AsFolderOut = asFolderOut;
		}


		public bool AsFolderOut { get; private set; }
	}


	/// <summary>
	/// Adds AllowSceneObject, with the same three constructor shapes as the boolean attribute.
	/// </summary>
	[AttributeUsage (AttributeTargets.Field)]
	public class UnityObjectFieldAttribute : ObjectFieldAttribute {
		public UnityObjectFieldAttribute (string labelInEditor, bool allowSceneObject) : base (labelInEditor)
		{
			this.AllowSceneObject = allowSceneObject;
		}


		public UnityObjectFieldAttribute (string labelInEditor, bool allowSceneObject, string existInEditor, int indentLevelOffset) : base (labelInEditor, existInEditor, indentLevelOffset)
		{
			this.AllowSceneObject = allowSceneObject;
		}


		public UnityObjectFieldAttribute (string labelInEditor, bool allowSceneObject, string[] customFieldName, string existInEditor, int indentLevelOffset) : base (labelInEditor, customFieldName, existInEditor, indentLevelOffset)
		{
			this.AllowSceneObject = allowSceneObject;
		}


		public bool AllowSceneObject { get; private set; }
	}


	/// <summary>
	/// Adds AsEnumMaskField, with the same three constructor shapes.
	/// </summary>
	[AttributeUsage (AttributeTargets.Field)]
	public class EnumFieldAttribute : ObjectFieldAttribute {
		public EnumFieldAttribute (string labelInEditor, bool asEnumMaskField) : base(labelInEditor)
		{
			this.AsEnumMaskField = asEnumMaskField;
		}


		public EnumFieldAttribute (string labelInEditor, bool asEnumMaskField, string existInEditor, int indentLevelOffset) : base (labelInEditor, existInEditor, indentLevelOffset)
		{ 
			this.AsEnumMaskField = asEnumMaskField;
		}


		public EnumFieldAttribute (string labelInEditor, bool asEnumMaskField, string[] customFieldName, string existInEditor, int indentLevelOffset) : base (labelInEditor, customFieldName, existInEditor, indentLevelOffset)
		{ 
			this.AsEnumMaskField = asEnumMaskField;
		}


		public bool AsEnumMaskField { get; private set; }
	}


	/// <summary>
	/// Adds a StringFieldType value alongside the base settings.
	/// </summary>
	[AttributeUsage (AttributeTargets.Field)]
	public class StringFieldAttribute : ObjectFieldAttribute {
		public StringFieldAttribute (string labelInEditor, StringFieldType type) : base (labelInEditor)
		{
			this.Type = type;
		}


		public StringFieldAttribute (string labelInEditor, StringFieldType type, string existInEditor, int indentLevelOffset) : base (labelInEditor, existInEditor, indentLevelOffset)
		{
			this.Type = type;
		}


		public StringFieldAttribute (string labelInEditor, StringFieldType type, string[] customFieldName, string existInEditor, int indentLevelOffset) : base (labelInEditor, customFieldName, existInEditor, indentLevelOffset)
		{
			this.Type = type;
		}


		public StringFieldType Type { get; private set; }
	}


	/// <summary>
	/// Applies to a class or struct rather than a field. The parameterless constructor uses an
	/// indent offset of 1, and UseFolder stays false unless the three-argument constructor sets it.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Struct)]
	public class MakeObjectFieldProcessAttribute : Attribute {
		public MakeObjectFieldProcessAttribute ()
		{
			this.IndentLevelOffset = 1;
		}


		public MakeObjectFieldProcessAttribute (int indentLevelOffset)
		{
			this.IndentLevelOffset = indentLevelOffset;
		}


		public MakeObjectFieldProcessAttribute (int indentLevelOffset, bool useFolder)
		{
			this.IndentLevelOffset = indentLevelOffset;
			this.UseFolder = useFolder;
		}


		public int IndentLevelOffset { get; private set; }

		public bool UseFolder { get; private set; }
	}
}
