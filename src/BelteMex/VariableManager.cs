/*
 * Keeps one static table of named values that every caller shares through static methods. Reads
 * return null, or the type's default, for a missing name; writes add a new name or overwrite an
 * existing one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BelteMex {
	public class VariableManager : MonoBehaviour {

        private static Dictionary<string, object> init_table()
        {
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Filled at type initialization; each method recreates it if it is ever null.
        /// </summary>
        static Dictionary<string,object> table = init_table();
        
        public static object GetVar(string name)
        {
            if (table == null) table = init_table();

            object val;
            if (table.TryGetValue(name, out val))
                return val;
            else
                return null;
        }

        /// <summary>
        /// Unboxes with a cast, so T must match the stored type exactly: an int read as long throws
        /// InvalidCastException.
        /// </summary>
        public static T GetVar<T>(string name)
        {
            if (table == null) table = init_table();

            object val;
            if (table.TryGetValue(name, out val))
                return (T)(val);
            else
                return default(T);
        }

        public static void SetVar(string name, object val)
        {
            if (table == null) table = init_table();

            // Indexer assignment replaces any value already stored under the name.
            table[name] = val;
        }

        public static void SetVar<T>(string name, T val)
        {
            if (table == null) table = init_table();

            table[name] = val;
        }
	}
}
