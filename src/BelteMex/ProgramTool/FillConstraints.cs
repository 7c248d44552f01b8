/*
 * Three predicates each test one argument against a configured string: the target's GameObject
 * name, the field name, or the target's runtime type name.
 */
using UnityEngine;

namespace BelteMex.ProgramTool
{
    public class FillConstraints : MonoBehaviour
    {
        public string ObjectName;
        public string FieldName;
        public string ComponetType;

        public bool ByObjectName(Component val, Component target, string fieldName)
        {
            return target.gameObject.name == ObjectName;
        }

        public bool ByFieldName(Component val, Component target, string fieldName)
        {
            return fieldName == FieldName;
        }

        public bool ByComponentName(Component val, Component target, string fieldName)
        {
            // Type.ToString gives the namespace-qualified name, e.g. UnityEngine.Transform.
            return target.GetType().ToString() == ComponetType;
        }
    }
}
