using UnityEngine;
using System.Collections;
using System;
using BelteMex;
using System.Collections.Generic;
using UnityEngine.UI;

namespace BelteMex.UnityUI
{
    /// <summary>
    /// Class to drop down list.
    /// </summary>
    public class DropDownList : MonoBehaviour
    {
        public CustomSetting CustomSetting;

        /// <summary>
        /// The UI root of the list.
        /// The object of a generally Canvas.
        /// If Empty. The object's Game Object was selected.
        /// </summary>
        public GameObject UIRoot;

        /// <summary>
        /// The control UI. This GameObject your script is attached. 
        /// </summary>
        public GameObject ControlUI;

        /// <summary>
        /// The count of the List.
        /// </summary>
        public int UIListCount;

        /// <summary>
        /// The array of the List.
        /// Please drag and drop all of the Objects which you want to be controlled.
        /// </summary>
        public GameObject[] UIList;

        /// <summary>
        /// The behavior1 of the current mono.
        /// When you use the function Notify, Object Modifier, Scene Lock. Should have a setting.
        /// </summary>
        public Component CurMonoBehaviour1;

        /// <summary>
        /// The target position.
        /// </summary>
        public Vector2 TargetPosition;

        /// <summary>
        /// The start position.
        /// </summary>
        public Vector2 StartPosition;

        /// <summary>
        /// The method of the object modifier.
        /// </summary>
        public string ObjectModifierMethod;

        /// <summary>
        /// The object modifier. 
        /// The function to amend each UI object parameter.
        /// When the animation operates, It's call.
        /// </summary>
        public Action<GameObject, float> ObjectModifier;

        /// <summary>
        /// The behavior1 of the notify.
        /// When you use the function Notify. Should have a setting.
        /// </summary>
        public Component Notify1;

        /// <summary>
        /// If you want to do the lock to your scene, Please write the function for IsLock.
        /// The function is called when ControlUI is click.
        /// (Update : In case of Input found)
        /// </summary>
        public string SceneLockMethod;
        
        /// <summary>
        /// If you want to do the lock to your scene, Please write the function for IsLock.
        /// The function is called when ControlUI is click.
        /// (Update : In case of Input found)
        /// </summary>
        public Func<bool> SceneLock;

        /// <summary>
        /// The behavior1 of the current mono.
        /// When you use the function Notify, Object Modifier, Scene Lock. Should have a setting.
        /// </summary>
        public Component CurMonoBehaviour2;

        /// <summary>
        /// The behavior1 of the notify.
        /// When you use the function Notify. Should have a setting.
        /// </summary>
        public Component Notify2;

        public bool IsCollapsed;

        /// <summary>
        /// The 'has up list complete' flag.
        /// </summary>
        private bool isShowFolder;

        /// <summary>
        /// Gets a value indicating whether this <see cref="BelteMex.UnityUI.DropDownList"/> is show folder.
        /// </summary>
        /// <value><c>true</c> if is show folder; otherwise, <c>false</c>.</value>
        public bool IsShowFolder
        {
            get
            {
                return isShowFolder;
            }
        }
        public bool IsAnimating
        {
            get;
            private set;
        }
        /// <summary>
        /// The duration around the animation.
        /// </summary>
        public float Time = 0.5f;

        /// <summary>
        /// Whether this <see cref="BelteMex.UnityUI.DropDownList"/> reacts to clicks by itself.
        /// </summary>
        public bool AutoUpdate = true;

        /// <summary>
        /// The number of item tweens still running.
        /// </summary>
        private int runningTweenCount;

        private Canvas UIRootCanvas;

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start()
        {
            if (UIRoot == null)
            {
                UIRoot = this.gameObject;
            }
            // GetComponent gives null if UIRoot has no Canvas; the pointer test below receives
            // whatever is found.
            UIRootCanvas = UIRoot.GetComponent<Canvas>();
            isShowFolder = false;

            ObjectModifier = AppUtility.MakeDelegate<Action<GameObject, float>>(CurMonoBehaviour1, ObjectModifierMethod);

            SceneLock = AppUtility.MakeDelegate<Func<bool>>(CurMonoBehaviour2, SceneLockMethod);

            if (UIList != null)
            {
                // An open list spreads items evenly toward TargetPosition; e.g. 4 items from (0,0)
                // to (0,100) go to y 25, 50, 75, 100, with z 1 passed to the modifier.
                if (!IsCollapsed)
                    for (int i = 0; i < UIList.Length; ++i)
                    {
                        var rect = UIList[i].GetComponent<RectTransform>();
                        var pos = StartPosition + (TargetPosition - StartPosition) * (i + 1) / UIList.Length;
                        OnAnimationUpdate(new Vector3(pos.x, pos.y, 1), rect);
                    }
                else
                    for (int i = 0; i < UIList.Length; ++i)
                    {
                        var rect = UIList[i].GetComponent<RectTransform>();
                        // A collapsed list stacks every item on StartPosition with z 0.
                        OnAnimationUpdate(new Vector3(StartPosition.x, StartPosition.y, 0), rect);
                    }

                // The open flag is only set when UIList exists; without a list it stays false.
                isShowFolder = !IsCollapsed;
            }
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        void Update()
        {
            if (AutoUpdate)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Vector2 PtrPos = Input.mousePosition;
                    bool sceneLocked = false;
                    if (SceneLock != null)
                    {
                        // A true lock result makes clicks on ControlUI do nothing.
                        sceneLocked = SceneLock();
                    }
                    if(sceneLocked == false && UnityUIUtility.GetPointerOverUIObject(UIRootCanvas, PtrPos, ControlUI))
                            Switch();
                }
            }
        }

        /// <summary>
        /// Open this instance.
        /// </summary>
        public void Open()
        {
            if (!isShowFolder)
                Switch();
        }

        /// <summary>
        /// Close this instance.
        /// </summary>
        public void Close()
        {
            if (isShowFolder)
                Switch();
        }

        /// <summary>
        /// Switch this instance.
        /// </summary>
        public void Switch()
        {
            // Switches during an animation are ignored, so Open and Close are also dropped until
            // it ends.
            if (!IsAnimating)
            {
                IsAnimating = true;
                // The current state is passed before it is flipped: an open list is told to
                // collapse.
                StartCoroutine(AnimateRoutine(IsShowFolder));
                isShowFolder = !isShowFolder;
            }
        }

        /// <summary>
        /// Animate routine.
        /// </summary>
        /// <param name="collapse">If set to <c>true</c> collapse.</param>
        IEnumerator AnimateRoutine(bool collapse)
        {
            // Counter of running tweens; the last completion clears IsAnimating.
            runningTweenCount = UIList.Length;

            if (!collapse)
            {
                for (int i = 0; i < UIList.Length; ++i)
                {
                    var rect = UIList[i].GetComponent<RectTransform>();
                    var pos = StartPosition + (TargetPosition - StartPosition) * (i + 1) / UIList.Length;

                    iTween.ValueTo(
                        UIList[i], 
                        iTween.Hash(
                            "from", new Vector3(rect.anchoredPosition.x, rect.anchoredPosition.y, 0),
                            "to", new Vector3(pos.x, pos.y, 1), 
                            "time", Time,
                            "easetype", iTween.EaseType.easeInOutQuart, 
                            "userdata", rect, 
                            "onupdate", (Action<Vector3, RectTransform>)OnAnimationUpdate,
                            "oncomplete", (Action<Vector3, RectTransform>)OnAnimationComplete
                        )
                    );
                }
            }
            else
            {
                for (int i = 0; i < UIList.Length; ++i)
                {
                    var rect = UIList[i].GetComponent<RectTransform>();

                    iTween.ValueTo(
                        UIList[i],
                        iTween.Hash(
                            "from", new Vector3(rect.anchoredPosition.x, rect.anchoredPosition.y, 1),
                            "to", new Vector3(StartPosition.x, StartPosition.y, 0),
                            "time", Time,
                            "easetype", iTween.EaseType.easeInOutQuart,
                            "userdata", rect,
                            "onupdate", (Action<Vector3, RectTransform>)OnAnimationUpdate,
                            "oncomplete", (Action<Vector3, RectTransform>)OnAnimationComplete
                        )
                    );
                }
            }

            yield return new WaitForSeconds(0);

        }

        void OnAnimationUpdate(Vector3 val, RectTransform o)
        {
            o.anchoredPosition = new Vector2(val.x, val.y);
            if (ObjectModifier != null)
                ObjectModifier(o.gameObject, val.z);
        }

        void OnAnimationComplete(Vector3 val, RectTransform o)
        {
            runningTweenCount--;
            // With an empty UIList no tween completes and IsAnimating stays true.
            if (runningTweenCount == 0)
                IsAnimating = false;
        }
    }
}
