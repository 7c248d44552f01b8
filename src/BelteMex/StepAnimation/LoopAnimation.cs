/*
 * Wraps the required Animation so that each of Play, Stop, DoAction and Final first raises its
 * UnityEvent. Play and Stop then start or stop the default animation, while DoAction and Final
 * only raise their events.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BelteMex.StepAnimation
{
    [RequireComponent(typeof(Animation))]
    public class LoopAnimation : MonoBehaviour
    {
        private Animation Anime;

        public UnityEvent OnDoAction;
        public UnityEvent OnPlay;
        public UnityEvent OnStopping;
        public UnityEvent OnFinal;

        void Awake()
        {
            Anime = GetComponent<Animation>();
        }

        public void DoAction()
        {
            OnDoAction.Invoke();
        }

        public void Play()
        {
            OnPlay.Invoke();
            Anime.Play();
        }

        public void Stop()
        {
            OnStopping.Invoke();
            Anime.Stop();
        }

        public void Final()
        {
            OnFinal.Invoke();
        }

        void Start()
        {

        }
    }
}
