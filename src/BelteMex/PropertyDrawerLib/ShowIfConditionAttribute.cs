/*
 * Holds the settings that a Unity property drawer reads for a field marked with this attribute:
 * the name of a condition method, whether its result is negated, and whether it is an advanced
 * method, plus layout values and an optional button. The four constructors differ only in which of
 * Not and AdvancedMethod they take, and each one it does not take defaults to false.
 */
namespace BelteMex.PropertyDrawerLib
{
    public class ShowIfConditionAttribute : UnityEngine.PropertyAttribute
    {
        public float HeightOffset;
        /// <summary>
        /// Layout defaults that stay in effect unless a named argument in the attribute usage
        /// overrides them.
        /// </summary>
        public float EmptyHeight = -2;
        public float Width = 1;
        public float Left;
        public string Name;
        public string ButtonMethod;
        public string ButtonName;
        public float ButtonLeft;
        public float ButtonWidth;
        public string ButtonParam;
        public bool IncludeChildren;

        public ShowIfConditionAttribute(string method)
        {
            Not = false;
            Method = method;
            AdvancedMethod = false;
        }

        public ShowIfConditionAttribute(bool not, string method)
        {
            Not = not;
            Method = method;
            AdvancedMethod = false;
        }

        public ShowIfConditionAttribute(string method, bool advancedMethod)
        {
            Not = false;
            Method = method;
            AdvancedMethod = advancedMethod;
        }
        public ShowIfConditionAttribute(bool not, string method, bool advancedMethod)
        {
            Not = not;
            Method = method;
            AdvancedMethod = advancedMethod;
        }

        public bool Not
        {
            get;
            private set;
        }

        public string Method
        {
            get;
            private set;
        }

        public bool AdvancedMethod
        {
            get;
            private set;
        }
    }
}
