namespace BelteMex.Coordinate
{
	/// <summary>
	/// Axis that a CoordinateText labels.
	/// </summary>
	public enum CoordinateTextType
	{
		X,
		Y,
	}
}
