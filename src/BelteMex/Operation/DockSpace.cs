/*
 * Defines dock targets. DockSpaceBase holds the occupant, a priority and a hint that Awake hides,
 * and leaves the range test to subclasses. DockSpace tests range either by distance or by a
 * per-axis box, and fails whenever the component is disabled, which is how occupied spaces turn
 * away other items.
 */
using UnityEngine;
using BelteMex.ProgramTool;
using BelteMex.PropertyDrawerLib;
using SLua;

namespace BelteMex.Operation
{
    [CustomLuaClass]
    public abstract class DockSpaceBase : MonoBehaviour
    {
        public DockItemBase DockedItem;
        [ProgramTool.ComponentSelect]
        public Component Data;
        public int DockPriority;
        public GameObject Hint;

        public abstract bool OnCheckRange(Transform obj);
        protected virtual void Awake()
        {
            if (Hint != null)
                Hint.SetActive(false);
        }
        protected virtual void Start()
        {

        }
    }


    [CustomLuaClass]
    public class DockSpace : DockSpaceBase
    {
        public DockEffect DockedObject;

        [SLua.DoNotToLua]
        public DockStyle Style;
        public bool MultiplyLossyScale;
        [ShowIfCondition("Editor_DockRange_Show")]
        public float DockRange = 2f;
        [ShowIfCondition("Editor_DockCube_Show")]
        public Vector3 DockCube = new Vector3(2, 2, 2);
        public enum DockStyle
        {
            Distance,
            Cube,
        }

        public override bool OnCheckRange(Transform obj)
        {

            switch (Style)
            {
                case DockStyle.Distance:
                    float dist = DockRange;
                    // The radius grows by the length of the object's scale vector. A unit scale
                    // gives √3, so DockRange 2 becomes about 3.46.
                    if (MultiplyLossyScale)
                        dist *= obj.lossyScale.magnitude;
                    return enabled && (Vector3.Distance(transform.position, obj.position) <= dist);
                case DockStyle.Cube:
                    Vector3 spacePos = transform.position;
                    Vector3 objPos = obj.position;
                    Vector3 cube = DockCube;
                    if (MultiplyLossyScale)
                        cube = Vector3.Scale(cube, obj.lossyScale);
                    // DockCube holds half sizes: each axis gap must be strictly below it, so
                    // (2,2,2) accepts a 4-unit box centred on the space.
                    return enabled && (Mathf.Abs(spacePos.x - objPos.x) < cube.x &&
                        Mathf.Abs(spacePos.y - objPos.y) < cube.y &&
                        Mathf.Abs(spacePos.z - objPos.z) < cube.z);
                default:
                    return false;
            }
        }

    }

}
