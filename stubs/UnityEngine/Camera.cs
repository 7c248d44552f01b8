// Stand-in for UnityEngine.Camera: the view's settings (orthographic size or field of view, and its
// viewport rect on the Screen, which gives its size in pixels) and the projection between world,
// viewport and screen points: the camera looks along its transform's forward, with its up as screen
// up; screen points are pixels from the bottom-left of the Screen, z the distance along forward.
// Camera.main is the first enabled camera on an active object tagged "MainCamera". Nothing is drawn.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
        public int pixelWidth { get { return (int)(Screen.width * m_Rect.width); } }
        public int pixelHeight { get { return (int)(Screen.height * m_Rect.height); } }

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        // Half the view's height and width at distance 1 (perspective) or in world units (orthographic).
        float HalfHeight { get { return m_Orthographic ? m_OrthographicSize : Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad); } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float depth = m_Orthographic ? 1f : local.z;
            float h = HalfHeight;
            return new Vector3(local.x / (depth * h * aspect) * 0.5f + 0.5f, local.y / (depth * h) * 0.5f + 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(m_Rect.x * Screen.width + v.x * pixelWidth, m_Rect.y * Screen.height + v.y * pixelHeight, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = ((position.x - m_Rect.x * Screen.width) / pixelWidth) * 2f - 1f;
            float ny = ((position.y - m_Rect.y * Screen.height) / pixelHeight) * 2f - 1f;
            float h = HalfHeight;
            Quaternion rot = transform.rotation;
            if (m_Orthographic)
                return new Ray(transform.position + rot * new Vector3(nx * h * aspect, ny * h, 0f), rot * Vector3.forward);
            return new Ray(transform.position, rot * new Vector3(nx * h * aspect, ny * h, 1f));
        }
    }
}
