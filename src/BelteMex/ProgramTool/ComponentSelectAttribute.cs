/*
 * Unity field attribute holding a Type, which defaults to Component when the parameterless
 * constructor is used.
 */
using UnityEngine;
using System;

namespace BelteMex.ProgramTool
{
    public class ComponentSelectAttribute : PropertyAttribute
    {
        public ComponentSelectAttribute(Type type)
        {
            this.Type = type;
        }
        public ComponentSelectAttribute()
        {
            this.Type = typeof(Component);
        }
        public Type Type { get; private set; }
    }

}
