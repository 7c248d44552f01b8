// Stand-in for UnityEngine.Canvas, UnityEngine.CanvasGroup and UnityEngine.UI.CanvasScaler.
// A root screen-space Canvas lays its RectTransform over the screen as Unity does: its size is the
// screen size divided by the scale factor, its scale is the scale factor, its centre is the screen
// centre, so the world corners of the UI under it are screen pixels. The CanvasScaler computes that
// scale factor from Screen and its reference resolution. A CanvasGroup's alpha fades everything below
// it, blocksRaycasts=false lets pointer events through and interactable=false switches off the
// Selectables below it.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] float m_ScaleFactor = 1f;
        [SerializeField] int m_SortingOrder;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; UpdateRect(); } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        public float scaleFactor
        {
            get { return isRootCanvas ? m_ScaleFactor : rootCanvas.scaleFactor; }
            set { m_ScaleFactor = value > 0f ? value : 1f; UpdateRect(); }
        }

        public bool isRootCanvas { get { return rootCanvas == this; } }

        // The topmost enabled Canvas at or above this one.
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null && c.enabled) root = c;
                }
                return root;
            }
        }

        void OnEnable() { UpdateRect(); }

        // Lays a root screen-space canvas over the screen (called whenever screen positions are needed).
        internal void UpdateRect()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null || m_RenderMode == RenderMode.WorldSpace || !isRootCanvas) return;
            float s = m_ScaleFactor;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / s, Screen.height / s);
            rt.localRotation = Quaternion.identity;
            rt.localScale = new Vector3(s, s, s);
            rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }

        // The enabled groups on t and above it, nearest first: the ones whose settings reach t.
        internal static IEnumerable<CanvasGroup> Above(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                    if (g.enabled) yield return g;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1 }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        [SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] float m_ScaleFactor = 1f;
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] float m_MatchWidthOrHeight;
        [SerializeField] ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
        public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }

        protected override void OnEnable() { Handle(); }

        protected virtual void Update() { Handle(); }

        // ScaleWithScreenSize: 2 ^ Lerp(log2(screen.x / ref.x), log2(screen.y / ref.y), match), or the
        // smaller ratio (Expand: the reference fits inside the screen) or the larger (Shrink).
        protected virtual void Handle()
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace) return;
            float s = m_ScaleFactor;
            if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize && m_ScreenMatchMode != ScreenMatchMode.MatchWidthOrHeight)
            {
                float w = Screen.width / m_ReferenceResolution.x, h = Screen.height / m_ReferenceResolution.y;
                s = m_ScreenMatchMode == ScreenMatchMode.Expand ? Math.Min(w, h) : Math.Max(w, h);
            }
            else if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize)
            {
                double logWidth = Math.Log(Screen.width / m_ReferenceResolution.x, 2);
                double logHeight = Math.Log(Screen.height / m_ReferenceResolution.y, 2);
                s = (float)Math.Pow(2, Mathf.Lerp((float)logWidth, (float)logHeight, m_MatchWidthOrHeight));
            }
            canvas.scaleFactor = s;
        }
    }
}
