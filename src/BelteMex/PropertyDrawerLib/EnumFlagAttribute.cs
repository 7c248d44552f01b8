/*
 * Inspector attribute that can carry an optional enumName string; the parameterless constructor
 * leaves it null.
 */
using UnityEngine;

namespace BelteMex.PropertyDrawerLib
{
    public class EnumFlagAttribute: PropertyAttribute
    {
        public string enumName;
        public EnumFlagAttribute() { }
        public EnumFlagAttribute(string name)
        {
            enumName = name;
        }
    }
}
