/*
 * Holds named float variables for animation jumps. Awake loads Variables into a dictionary, and a
 * later duplicate name overwrites an earlier one. GetValue returns 0 for unknown names, and
 * SetValue only changes names that already exist. Both need Awake to have run first.
 */
using UnityEngine;
using System.Collections.Generic;
using SLua;

namespace BelteMex.UnityUI
{
	[CustomLuaClass(Inclusive = true)]
	public class SimpleAnimationVariableTable : MonoBehaviour {

		public SimpleAnimationVariable[] Variables;

		Dictionary<string,float> table;

		[DoToLua]
		public float GetValue(string name)
		{
			float result;
			table.TryGetValue(name,out result);
			return result;
		}

		[DoToLua]
		public void SetValue(string name,float value)
		{
			if(this.table.ContainsKey(name))
			{
				this.table[name] = value;
			}
		}

		public void SetValueByParam(string _param)
		{
			// Expects one separator, as in "speed,2.5" or "speed 2.5"; "speed, 2.5" leaves an
			// empty second part, and float.Parse throws on it.
			string[] p = _param.Split(new char[]{' ',','});

			string name = p.Length>0?p[0]:string.Empty;
			float value = p.Length>1?float.Parse(p[1]):0;

			this.SetValue(name,value);
		}
		void Awake () {

			this.table = new Dictionary<string, float>();
			for(int i=0;i<this.Variables.Length;i++)
			{
				this.table[this.Variables[i].Name] = this.Variables[i].Value;
			}
		}
		
		void Start () {
		
		}
	}

	[System.Serializable]
	public class SimpleAnimationVariable
	{
		public string Name;
		public float Value;
	}
}
