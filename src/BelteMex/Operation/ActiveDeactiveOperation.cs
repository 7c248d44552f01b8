/*
 * Gathers every matching component under each target's hierarchy, inactive ones included, and
 * switches their enabled flag on or off together. UpdateGraphics fills two parallel arrays: one
 * holds the components and the other holds the TargetType each came from. Awake runs it once, and
 * it must run again if the hierarchies change. Deactive switches everything off and raises
 * DeactiveDepth. Active lowers the depth and switches everything back on only when it reaches
 * zero, so two Deactive calls need two Active calls.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace BelteMex.Operation
{
    public class ActiveDeactiveOperation : MonoBehaviour
    {

        public enum TargetType
        {
            Selectable,
            Graphic,
            Renderer,
            Collider,
            Collider2D
        }


        [System.Serializable]

        public class OperationTarget
        {
            public GameObject Target;
            public TargetType Type;
        }

        /// <summary>
        /// Count of Deactive calls not yet matched by Active. Active clamps it at zero, so an extra
        /// Active call cannot push it negative and make later Deactives need more than one Active
        /// each.
        /// </summary>
        public int DeactiveDepth;
        public OperationTarget[] Targets;

        /// <summary>
        /// Parallel to componentsType: index i of both arrays describes the same component, so the
        /// two must always be rebuilt together.
        /// </summary>
        Component[] componentsToModify;
        TargetType[] componentsType;
        // Use this for initialization
        void Awake()
        {
            UpdateGraphics();
        }

        public void UpdateGraphics()
        {
            List<Component> components = new List<Component>();
            List<TargetType> types = new List<TargetType>();
            foreach (OperationTarget target in Targets)
            {
                // The number of components this entry adds decides how many copies of its type are
                // recorded. For example, a target whose children hold three Renderers adds three
                // Renderer tags.
                int oldCount = components.Count;
                switch (target.Type)
                {
                    case TargetType.Selectable:
                        // Passing true makes GetComponentsInChildren include components on
                        // inactive objects, so those are toggled too.
                        components.AddRange(target.Target.GetComponentsInChildren<Selectable>(true));
                        break;
                    case TargetType.Graphic:
                        components.AddRange(target.Target.GetComponentsInChildren<Graphic>(true));
                        break;
                    case TargetType.Renderer:
                        components.AddRange(target.Target.GetComponentsInChildren<Renderer>(true));
                        break;
                    case TargetType.Collider:
                        components.AddRange(target.Target.GetComponentsInChildren<Collider>(true));
                        break;
                    case TargetType.Collider2D:
                        components.AddRange(target.Target.GetComponentsInChildren<Collider2D>(true));
                        break;
                }
                int newCount = components.Count - oldCount;
                for (int i = 0; i < newCount; i++)
                    types.Add(target.Type);

            }
            componentsToModify = components.ToArray();
            componentsType = types.ToArray();
        }

        public void Active()
        {
            DeactiveDepth--;
            // Components are enabled only once every outstanding Deactive has been matched. For
            // example, after two Deactive calls the first Active leaves the depth at 1 and changes
            // nothing.
            if (DeactiveDepth <= 0)
            {
                DeactiveDepth = 0;
                for (int i = 0; i < componentsToModify.Length; i++)
                {
                    switch (componentsType[i])
                    {
                        // Selectable and Graphic both derive from MonoBehaviour, so one cast
                        // covers both. The null check, using Unity's overloaded comparison, skips
                        // components destroyed since UpdateGraphics ran.
                        case TargetType.Selectable:
                        case TargetType.Graphic:
                            MonoBehaviour mono_behav = componentsToModify[i] as MonoBehaviour;
                            if (mono_behav != null)
                            {
                                mono_behav.enabled = true;
                            }
                            break;
                        case TargetType.Renderer:
                            Renderer renderer = componentsToModify[i] as Renderer;
                            if (renderer != null)
                            {
                                renderer.enabled = true;
                            }
                            break;
                        case TargetType.Collider:
                            Collider collider = componentsToModify[i] as Collider;
                            if (collider != null)
                            {
                                collider.enabled = true;
                            }
                            break;
                        case TargetType.Collider2D:
                            Collider2D collider2d = componentsToModify[i] as Collider2D;
                            if (collider2d != null)
                            {
                                collider2d.enabled = true;
                            }
                            break;
                    }
                }
            }
        }

        public void Deactive()
        {
            // Disabling runs on every call, not only the first, and the depth is raised
            // afterwards.
            for (int i = 0; i < componentsToModify.Length; i++)
            {
                switch (componentsType[i])
                {
                    case TargetType.Selectable:
                    case TargetType.Graphic:
                        MonoBehaviour mono_behav = componentsToModify[i] as MonoBehaviour;
                        if (mono_behav != null)
                        {
                            mono_behav.enabled = false;
                        }
                        break;
                    case TargetType.Renderer:
                        Renderer renderer = componentsToModify[i] as Renderer;
                        if (renderer != null)
                        {
                            renderer.enabled = false;
                        }
                        break;
                    case TargetType.Collider:
                        Collider collider = componentsToModify[i] as Collider;
                        if (collider != null)
                        {
                            collider.enabled = false;
                        }
                        break;
                    case TargetType.Collider2D:
                        Collider2D collider2d = componentsToModify[i] as Collider2D;
                        if (collider2d != null)
                        {
                            collider2d.enabled = false;
                        }
                        break;
                }
            }
            DeactiveDepth++;
        }


    }

}
