/*
 * Attribute that records a single Type passed at construction.
 */
using System;

namespace LuaInterface
{
    public class MonoPInvokeCallbackAttribute : System.Attribute
    {
        private Type type;
        public MonoPInvokeCallbackAttribute(Type t)
        {
            type = t;
        }
    }
}
