using UnityEngine;
using BelteMex;
using BelteMex.ProgramTool;
using System.Collections.Generic;
using System;
using System.Collections;

namespace BelteMex.UnityUI
{
/// <summary>
/// Class of multi mode U.
/// </summary>
public class MultiModeUI : MonoBehaviour
{
    [Serializable]
    public class ModeStyle
    {
        /// <summary>
        /// GameObject
        /// </summary>
        public GameObject Target;

        /// <summary>
        /// The iTween easing type.
        /// iTween Demo page: http://demo.itween.pixelplacement.com/
        /// </summary>
        public iTween.EaseType iTween_EaseType = iTween.EaseType.easeInOutQuart;

        /// <summary>
        /// From value.
        /// </summary>
        public float From;

        /// <summary>
        /// To value.
        /// </summary>
        public float To;

        /// <summary>
        /// Movement time.
        /// </summary>
        public float Time;

        /// <summary>
        /// The delegate of On Update.
        /// </summary>
        public DelegateInformation OnUpdateInfo;

        /// <summary>
        /// The event of On Update.
        /// </summary>
        public Action<float> OnUpdate;

    }

    /// <summary>
    /// The mode styles.
    /// </summary>
    [ObjectField("ModeStyles")]
    public List< ModeStyle > ModeStyles;

    /// <summary>
    /// The default mode.
    /// </summary>
    public int DefaultMode = 1;

    /// <summary>
    /// The Objects's IsLocked Information.
    /// </summary>
    public DelegateInformation IsLockedInfo;
    
    /// <summary>
    /// The function whether lock or not.
    /// </summary>
    public Func<bool> IsLocked;
    
    /// <summary>
    /// The Objects's NoticeComplete Information.
    /// </summary>
    public DelegateInformation NoticeCompleteInfo;
    
    /// <summary>
    /// The function of noticing the complete.
    /// </summary>
    public Action<int> NoticeComplete;
    
    /// <summary>
    /// The mode. Zero - Size.
    /// </summary>
    int mode = 0;

    /// <summary>
    /// Start this instance.
    /// </summary>
	void Start () {
        // Mode is 1-based outside and 0-based inside; DefaultMode 1 selects ModeStyles[0].
        mode = DefaultMode - 1;
        if (ModeStyles == null)
        {
            ModeStyles = new List< ModeStyle >();
        }
        // The delegates are built in Start; setting Mode before then calls a null IsLocked.
        IsLocked = IsLockedInfo.DelegateMethod<Func<bool>>();
        NoticeComplete = NoticeCompleteInfo.DelegateMethod<Action<int>>();

        for (int i = 0; i < ModeStyles.Count; ++i)
        {
            ModeStyles[i].OnUpdate = ModeStyles[i].OnUpdateInfo.DelegateMethod< Action<float> >();
        }
	}

    /// <summary>
    /// Gets or sets the ID .
    /// </summary>
    /// <value>Identifier.</value>
    public int ID { get; set; }
    
    /// <summary>
    /// Gets or sets the mode. Start from 1. ex:Mode 1, 2, 3 ...
    /// </summary>
    /// <value>The mode.</value>
    public int Mode
    {
        get
        {
            return mode + 1;
        }

        set
        {
            int m = value - 1;

            // Out-of-range modes are ignored and the current mode is kept.
            if (m < 0 || m >= ModeStyles.Count)
            {
                return;
            }
            // A locked object keeps its mode and starts no animation.
            if (IsLocked())
                return;

            mode = m;
            StartCoroutine(AnimateRoutine(mode));
        }
    }

    /// <summary>
    /// Animate routine.
    /// </summary>
    /// <param name="mode">Mode.</param>
    IEnumerator AnimateRoutine( int mode ) {

            // The tween runs on the target of the chosen style, from From to To over Time seconds.
            iTween.ValueTo(
                ModeStyles[ mode ].Target,
                iTween.Hash(
                    "from",
                    ModeStyles[mode].From, 
                    "to", 
                    ModeStyles[mode].To,
                    "time", 
                    ModeStyles[mode].Time, 
                    "easetype",
                    ModeStyles[mode].iTween_EaseType,
                    "onupdate", 
                    (Action<float>)OnTweenUpdate, 
                    "oncomplete", 
                    (Action<float>)OnComplete
                )
            );

        yield return new WaitForSeconds(0);
    }

    /// <summary>
    /// Raises the tween update event.
    /// </summary>
    /// <param name="v">V.</param>
    void OnTweenUpdate( float v )
    {
        // Updates go to the current mode's callback, so switching mode during a tween sends the
        // rest of the values to the new mode.
        ModeStyles[mode].OnUpdate(v);
    }

    /// <summary>
    /// Raises the complete event.
    /// </summary>
    /// <param name="v">V.</param>
    void OnComplete( float v )
    {
        // Reports completion with this object's ID, not the mode.
        NoticeComplete(ID);
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
	void Update () {
	
	}
}
}
