/*
 * Lists the value kinds that a serialized argument or a return type can take.
 */
namespace BelteMex.PropertyDrawerLib
{
    public enum ArgType
    {
        Integer,
        String,
        Boolean,
        Float,
        Vector2,
        Vector3,
        Vector4,
        Color,
        Object
    }

    
    
}
