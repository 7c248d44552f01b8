/*
 * Holds twenty float slots and three Vector3 slots in serialized fields that animation clips can
 * drive, and runs Command each time animated values have been applied to this object. Other code
 * reads and writes the slots by integer index, or by a numeric string, through GetValue/SetValue
 * and GetVector3/SetVector3. Because the component also runs in edit mode, the command runs in the
 * editor outside play mode only when UpdateInEditor is set.
 */
using UnityEngine;
using BelteMex.ProgramTool;
using BelteMex.PropertyDrawerLib;

namespace BelteMex.StepAnimation
{
    [ExecuteInEditMode]
    public class CommandAnimationBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Opts in to running Command while editing outside play mode; builds and play mode run it
        /// regardless of this flag.
        /// </summary>
        public bool UpdateInEditor;
        public ExecuteCommand Command;

        /// <summary>
        /// Each float slot carries ShowIfCondition naming show_value_float with AdvancedMethod set
        /// to true, and each slot is addressed by the number in its name, 0 to 19.
        /// </summary>
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_0;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_1;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_2;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_3;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_4;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_5;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_6;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_7;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_8;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_9;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_10;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_11;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_12;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_13;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_14;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_15;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_16;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_17;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_18;
        [SerializeField, ShowIfCondition("show_value_float", true)]
        private float Value_19;


        /// <summary>
        /// Vector slots addressed as indices 0 to 2 by GetVector3 and SetVector3.
        /// </summary>
        [SerializeField]
        private Vector3 Vector_3_0;
        [SerializeField]
        private Vector3 Vector_3_1;
        [SerializeField]
        private Vector3 Vector_3_2;

        [InspectorButton("editor_UdpateCommand", 0f, 1f)]
        public int ResetCommand;

        /// <summary>
        /// Parses the id with int.Parse, so "7" reads Value_7. A non-numeric string throws
        /// FormatException and a number beyond the int range throws OverflowException, while a
        /// parsed number outside 0 to 19 returns 0.
        /// </summary>
        public float GetValue(string id)
        {
            return GetValue(int.Parse(id));
        }

        /// <summary>
        /// Parses the same way as GetValue(string); a parsed id outside 0 to 19 is ignored, because
        /// SetValue(int) has no default case.
        /// </summary>
        public void SetValue(string id, float value)
        {
            SetValue(int.Parse(id), value);
        }

        /// <summary>
        /// Maps each index to its named field. Any index without a case, such as -1 or 20, falls
        /// through to return 0, the same result as a slot that holds 0.
        /// </summary>
        public float GetValue(int id)
        {
            switch (id)
            {
                case 0:
                    return Value_0;
                case 1:
                    return Value_1;
                case 2:
                    return Value_2;
                case 3:
                    return Value_3;
                case 4:
                    return Value_4;
                case 5:
                    return Value_5;
                case 6:
                    return Value_6;
                case 7:
                    return Value_7;
                case 8:
                    return Value_8;
                case 9:
                    return Value_9;
                case 10:
                    return Value_10;
                case 11:
                    return Value_11;
                case 12:
                    return Value_12;
                case 13:
                    return Value_13;
                case 14:
                    return Value_14;
                case 15:
                    return Value_15;
                case 16:
                    return Value_16;
                case 17:
                    return Value_17;
                case 18:
                    return Value_18;
                case 19:
                    return Value_19;
            }

            return 0;
        }

        /// <summary>
        /// Writes only when id is 0 to 19; any other value leaves every slot unchanged.
        /// </summary>
        public void SetValue(int id, float value)
        {
            switch (id)
            {
                case 0:
                    Value_0 = value;
                    break;
                case 1:
                    Value_1 = value;
                    break;
                case 2:
                    Value_2 = value;
                    break;
                case 3:
                    Value_3 = value;
                    break;
                case 4:
                    Value_4 = value;
                    break;
                case 5:
                    Value_5 = value;
                    break;
                case 6:
                    Value_6 = value;
                    break;
                case 7:
                    Value_7 = value;
                    break;
                case 8:
                    Value_8 = value;
                    break;
                case 9:
                    Value_9 = value;
                    break;
                case 10:
                    Value_10 = value;
                    break;
                case 11:
                    Value_11 = value;
                    break;
                case 12:
                    Value_12 = value;
                    break;
                case 13:
                    Value_13 = value;
                    break;
                case 14:
                    Value_14 = value;
                    break;
                case 15:
                    Value_15 = value;
                    break;
                case 16:
                    Value_16 = value;
                    break;
                case 17:
                    Value_17 = value;
                    break;
                case 18:
                    Value_18 = value;
                    break;
                case 19:
                    Value_19 = value;
                    break;
            }
        }


        /// <summary>
        /// Parses like GetValue(string), so a non-numeric id throws before any lookup.
        /// </summary>
        public Vector3 GetVector3(string id)
        {
            return GetVector3(int.Parse(id));
        }

        public void SetVector3(string id, Vector3 value)
        {
            SetVector3(int.Parse(id), value);
        }

        /// <summary>
        /// Indices other than 0, 1 and 2 return a zero vector instead of throwing.
        /// </summary>
        public Vector3 GetVector3(int id)
        {
            switch (id)
            {
                case 0:
                    return Vector_3_0;
                case 1:
                    return Vector_3_1;
                case 2:
                    return Vector_3_2;
                default:
                    return new Vector3();
            }
        }

        /// <summary>
        /// Indices outside 0 to 2 are ignored.
        /// </summary>
        public void SetVector3(int id, Vector3 value)
        {
            switch (id)
            {
                case 0:
                    Vector_3_0 = value;
                    break;
                case 1:
                    Vector_3_1 = value;
                    break;
                case 2:
                    Vector_3_2 = value;
                    break;
            }
        }

        /// <summary>
        /// Unity message raised after animated property values are applied to this component, so
        /// Command sees the slot values that were just set.
        /// </summary>
        void OnDidApplyAnimationProperties()
        {
            if (Command != null)
            {
                // Runs in a built player, in play mode, or in edit mode only when UpdateInEditor
                // is set. ExecuteInEditMode lets this message arrive while editing, which is the
                // case this check limits.
                if (!Application.isEditor || Application.isPlaying || UpdateInEditor)
                {
                    Command.Invoke();
                }
            }
        }
    }
}
