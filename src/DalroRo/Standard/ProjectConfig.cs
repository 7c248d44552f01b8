/*
 * Component holding an XML-serializable configuration of named string values and named string
 * arrays, alongside a plain index and string.
 */
namespace DalroRo.Standard
{
    using SLua;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using UnityEngine;
    using UnityEngine.UI;

    [CustomLuaClass]
	public class ProjectConfig : MonoBehaviour
	{
		[System.Serializable, CustomLuaClass]
		public class ConfigFile
		{
			/// <summary>
			/// XmlSerializer reads and writes arrays through these properties while code works on
			/// the Lists. A null input keeps the existing list, and the getter returns a new array
			/// copy.
			/// </summary>
			[XmlArray("Values")]
			public ConfigValue[] _Values
			{
				set
				{
					if (value != null)
						Values = new List<ConfigValue>(value);
				}
				get
				{
					return Values.ToArray();
				}
			}

			[XmlArray("Arrays")]
			public ConfigArray[] _Arrays
			{
				set
				{
					if (value != null)
						Arrays = new List<ConfigArray>(value);
				}
				get
				{
					return Arrays.ToArray();
				}
			}

			/// <summary>
			/// Ignored by XmlSerializer so the data is written only once, through the array
			/// properties.
			/// </summary>
			[XmlIgnore]
			public List<ConfigValue> Values;

			[XmlIgnore]
			public List<ConfigArray> Arrays;

			[System.Serializable, CustomLuaClass]
			public class ConfigValue
			{
                /// <summary>
                /// Name is written as an XML attribute and Value as the element's text.
                /// </summary>
                [XmlAttribute("Name")]
				public string Name;
                [XmlText()]
				public string Value;
			}

			[System.Serializable, CustomLuaClass]
			public class ConfigArray
			{
				[XmlAttribute("Name")]
				public string Name;
				[XmlArray]
				public string[] Array;
			}
		}

		public ConfigFile Config;

        public int ConfigIndex;
		public string ConfigString;
	}
}
