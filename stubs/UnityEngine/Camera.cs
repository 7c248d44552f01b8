// Stand-in for UnityEngine.Camera: the view's settings (orthographic size or field of view, and its
// viewport rect on the Screen, which gives its size in pixels); nothing is drawn.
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
    }
}
