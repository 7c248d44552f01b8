/*
 * One window in the layer stack. It has a root rect whose sibling index and z are moved, and a
 * canvas whose sortingOrder is set. It also has sub layers offset from its depth and an event
 * raised after each change. RequireComponent ensures the UILayer cached in Awake is present.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BelteMex.UnityUI
{
    [RequireComponent(typeof(UILayer))]
    public class WindowLayer : MonoBehaviour
    {
        public UILayer[] SubLayer;
        public UnityEngine.Events.UnityEvent OnChangeLayer;

        public RectTransform WindowRoot;
        public Canvas WindowCanvas;


        public UILayer uiLayer { get; private set; }

        void Awake()
        {
            uiLayer = GetComponent<UILayer>();
        }

        void Start()
        {

        }

        void Update()
        {

        }
    }
}
