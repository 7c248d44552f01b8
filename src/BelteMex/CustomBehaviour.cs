/*
 * Component that only carries a CustomSetting reference, set in the Inspector.
 */
using UnityEngine;

namespace BelteMex
{
	public class CustomBehaviour : MonoBehaviour 
	{
		public CustomSetting CustomSetting;
	}
}
