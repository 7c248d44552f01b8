/*
 * Raycasts a screen position against GraphicRaycasters, either passed in directly or taken from
 * canvases. Each overload either collects the hits or decides whether one object is topmost by
 * UILayer depth. The class also maps points between a rect's local space and a UI root's local
 * space. The collecting overloads append to the caller's list without clearing it. Because the
 * result is results.Count > 0, entries already in the list also make it true.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;


namespace BelteMex.UnityUI
{
    public static class UnityUIUtility
    {
        public static bool GetPointerOverUIObject(GraphicRaycaster uiRaycaster, Vector2 screenPosition, List<RaycastResult> results)
        {
            // A null or disabled raycaster returns false and leaves the list untouched.
            if (uiRaycaster == null)
            {
                return false;
            }

            // Only the position is set on the event data; the raycaster reads nothing else here.
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = screenPosition;

            if (!uiRaycaster.enabled)
            {
                return false;
            }

            uiRaycaster.Raycast(eventData, results);

            return results.Count > 0;
        }

        public static bool GetPointerOverUIObject(Canvas canvas, Vector2 screenPosition, List<RaycastResult> results)
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = screenPosition;

            // Needs a GraphicRaycaster on the canvas object itself.
            GraphicRaycaster uiRaycaster = canvas.gameObject.GetComponent<GraphicRaycaster>();

            if (!uiRaycaster.enabled)
            {
                return false;
            }

            uiRaycaster.Raycast(eventData, results);

            return results.Count > 0;
        }

        public static bool GetPointerOverUIObject(GraphicRaycaster[] uiRaycasterList, Vector2 screenPosition, List<RaycastResult> results)
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = screenPosition;

            // Null and disabled raycasters are skipped. Hits from all raycasters gather in one
            // list in array order and are not sorted across raycasters.
            foreach (GraphicRaycaster uiRaycaster in uiRaycasterList)
            {
                if (uiRaycaster != null && uiRaycaster.enabled)
                {
                    uiRaycaster.Raycast(eventData, results);
                }
            }

            return results.Count > 0;

        }


        public static bool GetPointerOverUIObject(Canvas[] canvasList, Vector2 screenPosition, List<RaycastResult> results)
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = screenPosition;

            foreach(Canvas canvas in canvasList)
            {
                // Each canvas in the array must carry a GraphicRaycaster.
                GraphicRaycaster uiRaycaster = canvas.gameObject.GetComponent<GraphicRaycaster>();

                if (uiRaycaster.enabled)
                {
                    uiRaycaster.Raycast(eventData, results);
                }
            }

            return results.Count > 0;
        }


        /// <summary>
        /// Use it to compare.
        /// </summary>
        public static bool GetPointerOverUIObject(GraphicRaycaster uiRaycaster, Vector2 screenPosition, GameObject compareObj)
        {
            if (uiRaycaster == null)
            {
                return false;
            }

            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = screenPosition;

            if (!uiRaycaster.enabled)
            {
                return false;
            }

            List<RaycastResult> raycastResults = new List<RaycastResult>();
            uiRaycaster.Raycast(eventData, raycastResults);


            // maxDepth starts at 0, so only positive depths raise it. An object with no UILayer is
            // treated as depth 0. Example: hits are A (depth 10) and compareObj (depth 20), so max
            // is 20, search is 20, and the result is true. If compareObj had no layer, 0 < 10 and
            // the result is false.
            float maxDepth = 0;
            bool bSearched = false;
            float searchDepth = 0;


            foreach (var result in raycastResults)
            {
                UILayer layer = result.gameObject.GetComponent<UILayer>();

                // A disabled layer is left out of maxDepth. If it sits on compareObj itself, its
                // Depth is still used as searchDepth below.
                if (layer != null && layer.enabled)
                {
                    if (layer.Depth > maxDepth)
                    {
                        maxDepth = layer.Depth;
                    }
                }

                if (result.gameObject == compareObj)
                {
                    bSearched = true;

                    // It not depend on anything.
                    if (layer == null)
                    {
                        searchDepth = 0;
                    }
                    else
                    {
                        searchDepth = layer.Depth;
                    }
                }
            }


            if (bSearched)
            {
                // Ties count as topmost. If compareObj was not hit at all, the result is false.
                return searchDepth >= maxDepth;
            }

            return false;
        }


        public static bool GetPointerOverUIObject(Canvas canvas, Vector2 screenPosition, GameObject compareObj)
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = screenPosition;

            // Same depth test as the raycaster overload, using the canvas's own GraphicRaycaster.
            GraphicRaycaster uiRaycaster = canvas.gameObject.GetComponent<GraphicRaycaster>();

            if (!uiRaycaster.enabled)
            {
                return false;
            }

            List<RaycastResult> raycastResults = new List<RaycastResult>();
            uiRaycaster.Raycast(eventData, raycastResults);

            float maxDepth = 0;
            bool bSearched = false;
            float searchDepth = 0;


            foreach (var result in raycastResults)
            {
                UILayer layer = result.gameObject.GetComponent<UILayer>();

                if (layer != null && layer.enabled)
                {
                    if (layer.Depth > maxDepth)
                    {
                        maxDepth = layer.Depth;
                    }
                }

                if (result.gameObject == compareObj)
                {
                    bSearched = true;

                    // It not depend on anything.
                    if (layer == null)
                    {
                        searchDepth = 0;
                    }
                    else
                    {
                        searchDepth = layer.Depth;
                    }
                }
            }


            if (bSearched)
            {
                return searchDepth >= maxDepth;
            }

            return false;
        }

        public static Vector2 GetPointInUICanvas(RectTransform obj, GameObject UIRoot, Vector2 point)
        {
            // 1:Make the point that represent in the original screen to Vector3(positionInCanvas Multiple by a return transform matrix)
            Vector3 mouseOrigin = point;

            // 2: Transalte point represents old window(use screenPoint) to the current window.
            Matrix4x4 ReturnMat = UIRoot.transform.localToWorldMatrix.inverse * obj.localToWorldMatrix;

            return ReturnMat.MultiplyPoint(mouseOrigin);
        }

        /// <summary>
        /// The smallest and largest corner of the rect's area mapped into UIRoot's local space (its
        /// four corners mapped, then taken per axis).
        /// </summary>
        public static void GetRectRangeInUICanvas(RectTransform rect, GameObject UIRoot, out Vector2 min, out Vector2 max)
        {
            Rect r = rect.rect;
            // Starts from the r.min corner and folds in the other three, because rotation can make
            // any corner the extreme on an axis.
            min = max = GetPointInUICanvas(rect, UIRoot, r.min);
            foreach (Vector2 corner in new Vector2[] { new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMin), new Vector2(r.xMax, r.yMax) })
            {
                Vector2 p = GetPointInUICanvas(rect, UIRoot, corner);
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
        }

        public static Vector2 GetPointInObject(RectTransform obj, GameObject UIRoot, Vector2 canvasPoint)
        {
            Vector3 mouseOrigin = canvasPoint;

            // The reverse of GetPointInUICanvas: it maps from UIRoot's local space into obj's
            // local space. Running a point through both returns it, up to float error.
            Matrix4x4 ReturnMat = obj.localToWorldMatrix.inverse * UIRoot.transform.localToWorldMatrix;

            return ReturnMat.MultiplyPoint(mouseOrigin);
        }

        /// <summary>
        /// Returns null when there is no RectTransform.
        /// </summary>
        public static RectTransform GetRect(MonoBehaviour script)
        {
            return script.gameObject.GetComponent<RectTransform>();
        }

        public static RectTransform GetRect(GameObject obj)
        {
            return obj.GetComponent<RectTransform>();
        }
    }
}
