/*
 * Steps through the Animation component's clips in order, playing one per NextAnimation call and
 * destroying the object after the last. MakeClone copies the object, reports the copy through
 * OnCloneObject, then starts its first step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BelteMex.StepAnimation
{
    [RequireComponent(typeof(Animation))]
    public class LifeAnimation : MonoBehaviour
    {
        #region Event

        public OnCloneEvent OnCloneObject;

        public IntegerUnityEvent OnStartPlay;

        public UnityEvent OnDestroyObject;

        #endregion

        #region Varibel

        public List<string> Clips;

        private Animation Anime;

        /// <summary>
        /// Holds -1 until the first NextAnimation call, which plays clip 0.
        /// </summary>
        public int Index = -1;

        #endregion

        private void Awake()
        {
            Index = -1;

            Anime = GetComponent<Animation>();

            Clips = new List<string>();

            // Clip names follow the Animation component's state enumeration order, which sets the
            // step order.
            foreach (AnimationState item in Anime)
            {
                Clips.Add(item.name);
            }
        }

        #region Function

        public void MakeClone(Transform place)
        {
            GameObject clone = Instantiate(gameObject);
            clone.SetActive(true);
            clone.transform.parent = place;
            OnCloneObject.Invoke(gameObject, clone);
            // SetActive(true) comes first, so the copy's Awake has already reset Index to -1 and
            // NextAnimation plays clip 0.
            clone.GetComponent<LifeAnimation>().NextAnimation();
        }

        public void NextAnimation()
        {
            Index++;

            // With three clips, the fourth call reaches Index 3 and ends the object; with no
            // clips, the first call does.
            if (Index >= Clips.Count)
            {
                OnDestroyObject.Invoke();
                Destroy(gameObject);
                return;
            }

            OnStartPlay.Invoke(Index);
            Anime.Play(Clips[Index]);
        }
        #endregion
    }
}
