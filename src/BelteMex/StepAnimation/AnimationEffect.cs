/*
 * Pauses and resumes the default clip of an Animation by saving its normalized time, and forwards
 * Next to the manager for the pipeline of CurrentStep.
 */
using UnityEngine;

namespace BelteMex.StepAnimation
{
    public class AnimationEffect : MonoBehaviour
    {
        public Animation Anime;
        public float Time;
        public StepManager Manager;
        public SubStep CurrentStep;

        public void Play()
        {
            AnimationState state = Anime[Anime.clip.name];
            Anime.Play();
            // Set after Play so the started clip jumps to the saved point; for example, a Time of
            // 0.5 resumes halfway through.
            state.normalizedTime = Time;
        }

        public void Stop()
        {
            if (Anime.isPlaying)
            {
                AnimationState state = Anime[Anime.clip.name];
                Time = state.normalizedTime;
                Anime.Stop();
            }
        }

        public void Next()
        {
            Manager.Next(CurrentStep.Pipeline.Name);
        }

        void Start()
        {

        }
    }
}
