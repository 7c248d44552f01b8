// Stand-in for UnityEngine.Renderer, MeshRenderer, SpriteRenderer, LineRenderer, Collider, BoxCollider,
// SphereCollider, Collider2D and BoxCollider2D: renderers keep what they would draw (sorting layer and
// order, their own material instance, a sprite, a line's points and widths); nothing is drawn.
// Colliders answer ray and point tests in world space through their transform (no dynamics).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        Material m_Material;

        // The renderer's own material instance, made on first use.
        public Material material
        {
            get { return m_Material ?? (m_Material = new Material { name = name + " (Instance)" }); }
            set { m_Material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = { Vector3.zero, new Vector3(0, 0, 1) };

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        [Obsolete("Use positionCount")]
        public void SetVertexCount(int count) { positionCount = count; }

        [Obsolete("Use startWidth and endWidth")]
        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index) { return m_Positions[index]; }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        /// <summary>A hit within maxDistance on this collider, when enabled and on an active object.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float t;
            if (!enabled || !gameObject.activeInHierarchy || !Enter(ray, out t) || t > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = this };
            return true;
        }

        // The distance along the ray where it enters the shape; false when it misses or starts inside.
        internal virtual bool Enter(Ray ray, out float t) { t = 0f; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // Slab test in the collider's local space; the affine map keeps the ray's parameter.
        internal override bool Enter(Ray ray, out float t)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float ca = axis == 0 ? center.x : axis == 1 ? center.y : center.z;
                float ha = (axis == 0 ? size.x : axis == 1 ? size.y : size.z) * 0.5f;
                if (Mathf.Abs(da) < 1e-12f)
                {
                    if (oa < ca - ha || oa > ca + ha) { t = 0f; return false; }
                    continue;
                }
                float t1 = (ca - ha - oa) / da, t2 = (ca + ha - oa) / da;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            t = near;
            return near <= far && near >= 0f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override bool Enter(Ray ray, out float t)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Mathf.Abs(s.x), Math.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            Vector3 oc = ray.origin - transform.TransformPoint(center);
            float b = Vector3.Dot(oc, ray.direction);
            float c = oc.sqrMagnitude - r * r;
            float disc = b * b - c;
            t = -b - (float)Math.Sqrt(Math.Max(disc, 0f));
            return disc >= 0f && c > 0f && t >= 0f;
        }
    }

    public class Collider2D : Behaviour
    {
        public virtual bool OverlapPoint(Vector2 point) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset = Vector2.zero;
        public Vector2 size = Vector2.one;

        // The point lies in the box on the collider's plane (x, y of its local space).
        public override bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled) return false;
            Vector3 p = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return Mathf.Abs(p.x - offset.x) <= size.x * 0.5f && Mathf.Abs(p.y - offset.y) <= size.y * 0.5f;
        }
    }
}
