namespace BelteMex.UnityUI
{
	/// <summary>
	/// What a SimpleAnimation key frame does when its time is up: go on, jump by its offset
	/// (always or when its variable compares so with its value), stop the clip, or write or read a
	/// variable or register.
	/// </summary>
	public enum JumpCondition
	{
		None,
		JumpDirectly,
		JumpIfBigger,
		JumpIfBiggerEqual,
		JumpIfEqual,
		JumpIfSmaller,
		JumpIfSmallerEqual,
		JumpIfNotEqual,
		Stop,
		SetVariableValue,
		SetVariableReg,
		GetVariableReg
	}
}
