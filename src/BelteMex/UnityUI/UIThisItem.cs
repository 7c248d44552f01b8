/*
 * Empty MonoBehaviour that gives the drag components a common base type.
 */
using UnityEngine;

using SLua;

using BelteMex.ProgramTool;

namespace BelteMex.UnityUI
{
	public class UIThisItem : MonoBehaviour
	{
		
	}
}
