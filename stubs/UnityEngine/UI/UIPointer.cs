// Stand-in only (no Unity counterpart): the pointer of the example and the tests, doing what Unity's
// event system and input module do with one finger on screen-space UI. A press raycasts the point
// against the Graphics (raycastTarget, active and enabled) under the active screen-space canvases: the
// topmost one wins (higher canvas sortingOrder, then later in hierarchy order, as drawn), and a Graphic
// below a CanvasGroup with blocksRaycasts false is passed through. Events go, as in Unity, to the first
// object going up from the hit object that has an active, enabled handler, and there to each such
// component: enter/exit, down (else the click handler takes the press), a drag after 10 pixels
// (begin/drag, and up to the pressed object if another one drags), up, click when released over the
// object pressed and not dragged away, end drag. The pointer is also fed to Input (one touch). Call
// these between frames, not from inside one.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class UIPointer
    {
        public const float DragThreshold = 10f;

        static PointerEventData s_Press;

        internal static void ResetState() { s_Press = null; }

        /// <summary>A press and a release at the centre of the object, each followed by a frame. Returns the object hit.</summary>
        public static GameObject Tap(GameObject target)
        {
            if (!CanAim(target)) return null;
            Vector2 point = ScreenPoint(target);
            GameObject hit = Down(point);
            PlayerLoop.Step();
            Up(point);
            PlayerLoop.Step();
            return hit;
        }

        /// <summary>Presses at the centre of the object, moves by screenDelta in even steps over the frames, releases;
        /// a frame follows each. Returns the object hit.</summary>
        public static GameObject Drag(GameObject target, Vector2 screenDelta, int frames)
        {
            if (!CanAim(target)) return null;
            frames = Math.Max(1, frames);
            Vector2 start = ScreenPoint(target);
            GameObject hit = Down(start);
            PlayerLoop.Step();
            for (int i = 1; i <= frames; i++)
            {
                Move(start + screenDelta * ((float)i / frames));
                PlayerLoop.Step();
            }
            Up(start + screenDelta);
            PlayerLoop.Step();
            return hit;
        }

        /// <summary>Presses at the centre of the object (held until Up). Returns the object hit.</summary>
        public static GameObject Down(GameObject target)
        {
            return CanAim(target) ? Down(ScreenPoint(target)) : null;
        }

        /// <summary>Presses at a screen point (pixels, origin bottom-left). Returns the object hit.</summary>
        public static GameObject Down(Vector2 screenPoint)
        {
            if (s_Press != null) Up(s_Press.position);
            Input.SetTouch(screenPoint);
            PointerEventData e = new PointerEventData(EventSystem.current)
            {
                button = PointerEventData.InputButton.Left,
                position = screenPoint,
                pressPosition = screenPoint,
                eligibleForClick = true
            };
            s_Press = e;
            GameObject hit = Raycast(screenPoint);
            Hover(e, hit);
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(hit, h => h.OnPointerDown(e));
            if (pressed == null) pressed = GetHandler<IPointerClickHandler>(hit);
            e.pointerPress = pressed;
            e.pointerDrag = GetHandler<IDragHandler>(hit);
            return hit;
        }

        /// <summary>Moves the held pointer to a screen point (starting and continuing a drag).</summary>
        public static void Move(Vector2 screenPoint)
        {
            PointerEventData e = s_Press;
            if (e == null) return;
            Input.SetTouch(screenPoint);
            e.position = screenPoint;
            Hover(e, Raycast(screenPoint));
            if (e.pointerDrag == null) return;
            if (!e.dragging && (e.pressPosition - screenPoint).sqrMagnitude >= DragThreshold * DragThreshold)
            {
                // The drag begins where the pointer crossed the threshold, as with a finger moving smoothly.
                e.position = e.pressPosition + (screenPoint - e.pressPosition).normalized * DragThreshold;
                Execute<IBeginDragHandler>(e.pointerDrag, h => h.OnBeginDrag(e));
                e.position = screenPoint;
                e.dragging = true;
            }
            if (!e.dragging) return;
            if (e.pointerPress != e.pointerDrag)
            {
                Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
                e.eligibleForClick = false;
                e.pointerPress = null;
            }
            Execute<IDragHandler>(e.pointerDrag, h => h.OnDrag(e));
        }

        /// <summary>Releases the held pointer where it is.</summary>
        public static GameObject Up()
        {
            return s_Press != null ? Up(s_Press.position) : null;
        }

        /// <summary>Releases the held pointer at a screen point. Returns the object under it.</summary>
        public static GameObject Up(Vector2 screenPoint)
        {
            Input.ReleaseTouch();
            PointerEventData e = s_Press;
            if (e == null) return null;
            e.position = screenPoint;
            Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
            GameObject hit = Raycast(screenPoint);
            GameObject clickHandler = GetHandler<IPointerClickHandler>(hit);
            if (e.pointerPress != null && e.pointerPress == clickHandler && e.eligibleForClick)
                Execute<IPointerClickHandler>(e.pointerPress, h => h.OnPointerClick(e));
            if (e.pointerDrag != null && e.dragging)
                Execute<IEndDragHandler>(e.pointerDrag, h => h.OnEndDrag(e));
            e.eligibleForClick = false;
            e.dragging = false;
            e.pointerPress = null;
            e.pointerDrag = null;
            Hover(e, null);
            s_Press = null;
            return hit;
        }

        /// <summary>The centre of the object's rect in screen pixels.</summary>
        public static Vector2 ScreenPoint(GameObject target)
        {
            UpdateCanvases();
            Vector3[] corners = new Vector3[4];
            ((RectTransform)target.transform).GetWorldCorners(corners);
            return (Vector2)((corners[0] + corners[2]) * 0.5f);
        }

        /// <summary>The topmost Graphic's object at a screen point, or null.</summary>
        public static GameObject Raycast(Vector2 screenPoint)
        {
            GameObject top = null;
            foreach (Canvas canvas in RootCanvases())
                Walk(canvas.transform, t => { if (Hits(t, screenPoint)) top = t.gameObject; });
            return top;
        }

        static bool CanAim(GameObject target)
        {
            if (target == null || !target.activeInHierarchy || !(target.transform is RectTransform))
            {
                Debug.LogWarning("UIPointer: " + (target == null ? "no object" : "'" + target.name + "' is not an active UI object") + "; nothing pressed.");
                return false;
            }
            return true;
        }

        // Active root screen-space canvases, bottom first; their rects laid over the screen.
        internal static List<Canvas> RootCanvases()
        {
            return UpdateCanvases()
                .Where(c => c.isActiveAndEnabled && c.isRootCanvas && c.renderMode != RenderMode.WorldSpace)
                .OrderBy(c => c.sortingOrder).ToList();
        }

        static Canvas[] UpdateCanvases()
        {
            Canvas[] all = Object.FindObjectsOfType<Canvas>();
            foreach (Canvas c in all) c.UpdateRect();
            return all;
        }

        // Visits the active objects from t down in hierarchy order, which is drawing order: a later one lies on top.
        internal static void Walk(Transform t, Action<Transform> visit)
        {
            if (!t.gameObject.activeInHierarchy) return;
            visit(t);
            for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), visit);
        }

        internal static bool Hits(Transform t, Vector2 point)
        {
            foreach (Graphic g in t.GetComponents<Graphic>())
                if (g.isActiveAndEnabled && g.raycastTarget && Contains(g.rectTransform, point) && !PassesThrough(t)) return true;
            return false;
        }

        static bool Contains(RectTransform rt, Vector2 point)
        {
            // A rect scaled to nothing (a closed dialog) covers no point.
            if (rt == null || rt.lossyScale.x == 0f || rt.lossyScale.y == 0f) return false;
            Vector3 local = rt.InverseTransformPoint(new Vector3(point.x, point.y, 0f));
            return rt.rect.Contains(new Vector2(local.x, local.y));
        }

        static bool PassesThrough(Transform t)
        {
            foreach (CanvasGroup g in CanvasGroup.Above(t))
                if (!g.blocksRaycasts) return true;
            return false;
        }

        // ---- dispatch, as Unity's ExecuteEvents ----

        static bool IsHandler<T>(Component c)
        {
            if (!(c is T) || c == null) return false;
            Behaviour b = c as Behaviour;
            return b == null || b.isActiveAndEnabled;
        }

        // Calls every active handler of T on the object; an exception is logged, as Unity does.
        static bool Execute<T>(GameObject target, Action<T> call)
        {
            if (target == null) return false;
            bool any = false;
            foreach (Component c in target.GetComponents<Component>())
            {
                if (!IsHandler<T>(c)) continue;
                any = true;
                try { call((T)(object)c); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
            return any;
        }

        static GameObject GetHandler<T>(GameObject from)
        {
            if (from == null) return null;
            for (Transform t = from.transform; t != null; t = t.parent)
                foreach (Component c in t.GetComponents<Component>())
                    if (IsHandler<T>(c)) return t.gameObject;
            return null;
        }

        static GameObject ExecuteHierarchy<T>(GameObject from, Action<T> call)
        {
            GameObject handler = GetHandler<T>(from);
            Execute(handler, call);
            return handler;
        }

        static List<GameObject> Chain(GameObject go)
        {
            List<GameObject> chain = new List<GameObject>();
            if (go == null) return chain;
            for (Transform t = go.transform; t != null; t = t.parent) chain.Add(t.gameObject);
            return chain;
        }

        // Exit the objects the pointer left, enter the ones it came over.
        static void Hover(PointerEventData e, GameObject target)
        {
            if (e.pointerEnter == target) return;
            List<GameObject> left = Chain(e.pointerEnter), entered = Chain(target);
            foreach (GameObject go in left)
                if (!entered.Contains(go)) Execute<IPointerExitHandler>(go, h => h.OnPointerExit(e));
            e.pointerEnter = target;
            foreach (GameObject go in entered)
                if (!left.Contains(go)) Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(e));
        }
    }
}
