namespace BelteMex.PropertyDrawerLib
{
    /// <summary>
    /// A component that gives pickers another name to show in place of its type name.
    /// </summary>
    public interface IAnotherNameComponent
    {
        string AnotherName { get; }
    }
}
