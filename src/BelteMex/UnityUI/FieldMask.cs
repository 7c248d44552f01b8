using System;

namespace BelteMex.UnityUI
{
	/// <summary>
	/// The properties a SimpleAnimation key frame writes, or interpolates by its curves.
	/// </summary>
	[Flags]
	public enum FieldMask
	{
		Nothing = 0,
		ImageSprite = 1,
		ImageColor = 2,
		Position = 4,
		Size = 8,
		Rotation = 16,
		Scale = 32
	}
}
