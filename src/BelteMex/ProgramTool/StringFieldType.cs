namespace BelteMex.ProgramTool {
	/// <summary>
	/// How the editor draws a string field marked with StringFieldAttribute.
	/// </summary>
	public enum StringFieldType {
		SingleLine,
		MultiLine
	}
}
