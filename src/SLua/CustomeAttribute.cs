/*
 * Marker attributes for the SLua binding. CustomLuaClass tags a class, struct or enum, once per
 * type, and has an Inclusive flag that defaults to false. LuaBinder carries an integer order, and
 * the others take no arguments.
 */
using System;

namespace SLua {
	[AttributeUsage(AttributeTargets.Class|AttributeTargets.Struct|AttributeTargets.Enum,AllowMultiple=false)]
	public class CustomLuaClassAttribute : System.Attribute {
		public bool Inclusive = false;
		public CustomLuaClassAttribute() {
		}
	}

	public class DoNotToLuaAttribute : System.Attribute {
		public DoNotToLuaAttribute() {
		}
	}

	[AttributeUsage(AttributeTargets.Field|AttributeTargets.Property|AttributeTargets.Method)]
	public class DoToLuaAttribute : System.Attribute {
		public DoToLuaAttribute() {
		}
	}

	public class LuaBinderAttribute: System.Attribute {
		public int order;
		public LuaBinderAttribute(int order) {
			this.order = order;
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class StaticExportAttribute : System.Attribute {
		public StaticExportAttribute()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class IgnoreBaseAttribute : System.Attribute {
		public IgnoreBaseAttribute ()
		{
		}
	}

}
