/*
 * Inspector attribute for a field that names the methods used to fetch and modify an array
 * property. It also holds optional extra method names, a group type and an empty-state height.
 */
namespace BelteMex.PropertyDrawerLib
{
    using UnityEngine;
    using System;

    [AttributeUsage(AttributeTargets.Field)]
    public class ListOperationButtonAttribute : PropertyAttribute
    {
        public readonly string GetArrayPropertyMethod;
        public readonly string ModifyElementMethod;
        public string FinalMethod;
        public Type InsertGroupType;
        public string CheckGroupMethod;

        public float EmptyHeight = -2;
        
        public ListOperationButtonAttribute(string getArrayPropertyMethod)
        {
            GetArrayPropertyMethod = getArrayPropertyMethod;
            // Neither constructor leaves ModifyElementMethod null; this one-argument form sets it
            // to an empty string.
            ModifyElementMethod = string.Empty;
        }
        public ListOperationButtonAttribute(string getArrayPropertyMethod, string modifyElementMethod)
        {
            GetArrayPropertyMethod = getArrayPropertyMethod;
            ModifyElementMethod = modifyElementMethod;
        }
    }
}
