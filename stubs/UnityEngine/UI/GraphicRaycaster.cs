// Stand-in for UnityEngine.UI.GraphicRaycaster and EventSystems.RaycastResult: the raycaster of a
// screen-space canvas lists the Graphics of its canvas (not of the canvases nested in it) under a screen
// point, topmost first, with the same hit test as UIPointer. depth counts the canvas's graphics in
// drawing (hierarchy) order.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
        public int depth;
        public int sortingOrder;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isActiveAndEnabled) return;
            canvas.rootCanvas.UpdateRect();
            List<RaycastResult> hits = new List<RaycastResult>();
            int depth = 0;
            Walk(transform, true, t =>
            {
                depth++;
                if (UIPointer.Hits(t, eventData.position))
                    hits.Add(new RaycastResult { gameObject = t.gameObject, depth = depth, sortingOrder = canvas.sortingOrder });
            });
            hits.Reverse();
            resultAppendList.AddRange(hits);
        }

        static void Walk(Transform t, bool root, System.Action<Transform> visit)
        {
            if (!t.gameObject.activeInHierarchy) return;
            if (!root)
            {
                Canvas nested = t.GetComponent<Canvas>();
                if (nested != null && nested.enabled) return;
            }
            visit(t);
            for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), false, visit);
        }
    }
}
