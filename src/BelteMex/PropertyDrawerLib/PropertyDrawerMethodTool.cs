/*
 * Static helpers for inspector code: a lenient number parser and a display name for a component.
 */
using BelteMex.PropertyDrawerLib.MethodEntry;
using System;
using UnityEngine;

namespace BelteMex.PropertyDrawerLib
{
    public class PropertyDrawerMethodTool
    {
        public PropertyDrawerMethodTool()
        {
        }

        /// <summary>
        /// Accepts a comma or the Arabic decimal separator as the decimal point, then parses with
        /// the invariant culture; for example "3,25" gives 3.25. A string that fails to parse
        /// returns 0, because TryParse sets its out value to 0 on failure.
        /// </summary>
        public static double ParseDouble(string s)
        {
            s = s.Replace(',', '.');
            s = s.Replace('٫', '.');
            const System.Globalization.NumberStyles style = System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands;
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            double result;
            double.TryParse(s, style, culture, out result);
            return result;
        }

        /// <summary>
        /// Returns the trimmed AnotherName when c implements IAnotherNameComponent and the name has
        /// text, otherwise the short name of c's type. For example, "  Door " gives "Door", while
        /// an all-blank name falls back to the class name.
        /// </summary>
        public static string HandleAnotherName( Component c )
        {
            IAnotherNameComponent anotherName = c as IAnotherNameComponent;
            string name = anotherName != null && anotherName.AnotherName != null ? anotherName.AnotherName.Trim() : null;
            if (string.IsNullOrEmpty(name))
            {
                name = c.GetType().Name;
            }
            return name;
        }

    }


}
