/*
 * Stores found objects, a target component and modify constraints as serialized data, with no
 * logic.
 */
using UnityEngine;

namespace BelteMex.ProgramTool {
	public class ObjectReferenceModifier: MonoBehaviour {
		public GameObject[] FoundResults;
		public Component Target;
		[HideInInspector]
		public Component TargetComponet;
		[HideInInspector]
		public DelegateInformation[] ModifyConstraints;
	}
}
