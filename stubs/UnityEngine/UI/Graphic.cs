// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic, Text, Image and Mask: what they show (text, font,
// size, layout settings, sprite, fill, colour) is kept as data, and their mesh is a quad (one per
// character of a Text) for the mesh effects to change; nothing is drawn. A Graphic with raycastTarget is what
// UIPointer's raycast hits.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>Stand-in only: what a canvas rebuild does with this graphic's mesh: OnPopulateMesh, then
        /// ModifyMesh of each mesh modifier on the object; returns the triangle stream (nothing is drawn).</summary>
        public List<UIVertex> RebuildMesh()
        {
            VertexHelper vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (IMeshModifier m in GetComponents<IMeshModifier>()) m.ModifyMesh(vh);
            List<UIVertex> stream = new List<UIVertex>();
            vh.GetUIVertexStream(stream);
            return stream;
        }

        // One quad over the rect.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = rectTransform.rect;
            AddQuad(vh, r.xMin, r.yMin, r.xMax, r.yMax);
        }

        // Corners left-bottom, left-top, right-top, right-bottom; triangles (0, 1, 2) and (2, 3, 0).
        internal void AddQuad(VertexHelper vh, float x0, float y0, float x1, float y1)
        {
            int start = vh.currentVertCount;
            Color32 c = color;
            vh.AddVert(new UIVertex { position = new Vector3(x0, y0, 0f), color = c });
            vh.AddVert(new UIVertex { position = new Vector3(x0, y1, 0f), color = c });
            vh.AddVert(new UIVertex { position = new Vector3(x1, y1, 0f), color = c });
            vh.AddVert(new UIVertex { position = new Vector3(x1, y0, 0f), color = c });
            vh.AddTriangle(start, start + 1, start + 2);
            vh.AddTriangle(start + 2, start + 3, start);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public float lineSpacing { get; set; } = 1f;
        public TextAnchor alignment { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        public bool resizeTextForBestFit { get; set; }
        public bool supportRichText { get; set; } = true;

        public float preferredWidth { get { return cachedTextGenerator.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero)); } }

        TextGenerator m_Generator;
        public TextGenerator cachedTextGenerator { get { return m_Generator ?? (m_Generator = new TextGenerator()); } }

        // One quad per character, on one line from the left of the rect, each as wide as the
        // placeholder font's character (see TextGenerator).
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = rectTransform.rect;
            TextGenerationSettings settings = GetGenerationSettings(r.size);
            float x = r.xMin, y = (r.yMin + r.yMax) * 0.5f - m_FontSize * 0.5f;
            foreach (char ch in m_Text)
            {
                float w = cachedTextGenerator.GetPreferredWidth(ch.ToString(), settings);
                AddQuad(vh, x, y, x + w, y + m_FontSize);
                x += w;
            }
            cachedTextGenerator.characterCountVisible = m_Text.Length;
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings { fontSize = m_FontSize, generationExtents = extents };
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get; set; } = 1f;

        // Sizes the rect to the sprite's pixels.
        public void SetNativeSize()
        {
            if (m_Sprite != null) rectTransform.sizeDelta = m_Sprite.rect.size;
        }
    }

    // Clips its children's drawing to its rect; nothing is drawn here.
    public class Mask : UIBehaviour
    {
    }

}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }
}
