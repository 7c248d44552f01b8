/*
 * Inspector attribute for a field that names a method to call from a button. The button uses
 * either a fixed width or a left offset and a width given as percentages.
 */
using System;
using UnityEngine;

namespace BelteMex.PropertyDrawerLib
{
    [AttributeUsage(AttributeTargets.Field)]
    public class InspectorButtonAttribute : PropertyAttribute
    {
        /// <summary>
        /// This field is static and writable. _buttonWidth copies it when each attribute is
        /// constructed, so changing it later affects only attributes built afterwards.
        /// </summary>
        public static float kDefaultButtonWidth = 80;
        public readonly string MethodName;
        public string ButtonName;

        public InspectorButtonAttribute(string MethodName)
        {
            this.MethodName = MethodName;
            UsePrecent = false;
        }

        public InspectorButtonAttribute(string MethodName, float buttonWidth )
        {
            this.MethodName = MethodName;
            this._buttonWidth = buttonWidth;
            UsePrecent = false;
        }

        /// <summary>
        /// In percent mode UsePrecent is true, and ButtonWidth keeps the default width.
        /// </summary>
        public InspectorButtonAttribute(string MethodName, float leftPercent, float percent)
        {
            this.MethodName = MethodName;
            UsePrecent = true;
            LeftPrecent = leftPercent;
            Precent = percent;
        }

        public float ButtonWidth
        {
            get { return _buttonWidth; }
            set { _buttonWidth = value; }
        }

        public bool UsePrecent { get; private set; }
        public float LeftPrecent { get; private set; }
        public float Precent { get; private set; }

        /// <summary>
        /// Field initializers run before constructor bodies, so the assignment in the width
        /// constructor overrides this default.
        /// </summary>
        private float _buttonWidth = kDefaultButtonWidth;

    }

}
