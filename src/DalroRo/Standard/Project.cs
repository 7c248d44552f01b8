/*
 * Lua-exposed scene controller for dragging UI objects onto dock panels, and for a fixed sequence
 * of hand hints. ObjectFilter decides whether an object may be picked up. ObjectModifier prepares
 * a dragged clone: it runs its drag-start hook, frees any dock it held, and shows hints on its
 * active target docks. ObjectUpdate forwards drag events to the object's ObjectInfo.
 * DoDestroyObject runs on release: it hides hints and docks the object into the first matching
 * active area, or reports how the object should animate back or be removed. The fields sceneLock,
 * onFirstDrag, hintIndex and activedHintCount carry state between these calls.
 */
using BelteMex.ProgramTool;
using BelteMex.UnityUI;
using SLua;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DalroRo.Standard
{
    [CustomLuaClass(Inclusive = true)]
	public class Project : MonoBehaviour
	{
		[ObjectField("CustomSetting")]
		public CustomSetting CustomSetting;
		[ObjectField("UI Root")]
		public GameObject UIRoot;
		[ObjectField("UI Drag")]
		public UIDrag UIDragSystem;
		[ObjectField("UI Drag2")]
        public UIDrag UIDragSystem2;

        [ObjectField("Hint_A")]
        public GameObject[] Hint_A;
        [ObjectField("Hint_B")]
        public GameObject[] Hint_B;
        [ObjectField("Hint_C")]
        public GameObject[] Hint_C;
        [ObjectField("Hint_D")]
        public GameObject[] Hint_D;
        [ObjectField("TopDragObject")]
        public Image TopDragObject;
		[ObjectField("DockPanels"), DoToLua]
		public DockPanel[] DockPanels;
        [DoToLua]
		[ObjectField("Hint")]
		public GameObject[] Hint;

		Canvas UIRootCanvas;
		private int sceneLock = 0;

        private bool firstUpdate = true;
        private bool mirco1 = false;
        private bool mirco2 = false;
        // 将显示图指示图标改为一次性
        private bool playOnce = false;
        /// <summary>
        /// Next hint step ShowHand will accept. Each accepted call advances it by one.
        /// </summary>
        private int hintIndex = 0; // 0 show_A 1 show_B 2 show_C 3 show_D
        private bool onFirstDrag;

        #region 示例

        void showHand(GameObject[] gos, bool value)
        {
            foreach (GameObject go in gos)
            {
                go.SetActive(value);
            }
        }

        [DoToLua]
        public void ShowHand(int index)
        {
            // Calls whose index is not the expected step are ignored. Step 0 hides all four
            // groups, 1 shows A, 2 swaps A for B, 3 swaps B for C, 4 swaps C for D, and 5 hides D.
            // Step 5 also sets playOnce, so no further call does anything.
            if (!playOnce && hintIndex == index)
            {
                switch (index)
                {
                    case 0:
                        {
                            showHand(Hint_A, false);
                            showHand(Hint_B, false);
                            showHand(Hint_C, false);
                            showHand(Hint_D, false);
                            hintIndex++;
                            break;
                        }
                    case 1:
                        {
                            showHand(Hint_A, true);
                            hintIndex++;
                            break;
                        }
                    case 2:
                        {
                            showHand(Hint_A, false);
                            showHand(Hint_B, true);
                            hintIndex++;
                            break;
                        }
                    case 3:
                        {
                            showHand(Hint_B, false);
                            showHand(Hint_C, true);
                            hintIndex++;
                            break;
                        }
                    case 4:
                        {
                            showHand(Hint_C, false);
                            showHand(Hint_D, true);
                            hintIndex++;
                            break;
                        }
                    case 5:
                        {
                            showHand(Hint_D, false);
                            playOnce = true;
                            hintIndex++;
                            break;
                        }
                }
            }
        }

        #endregion

        #region 新项目入口

        void onGameStart()
        {
            // After these two calls, hint A is visible and hintIndex is 2.
            ShowHand(0);
            ShowHand(1);
        }

        void onGameUpdate()
        {
        }

        #endregion

        void Awake()
        {
            // Called before scene start
        }

		// Use this for initialization
		void Start()
		{
			UIRootCanvas = UIRoot.GetComponent<Canvas>();

            onGameStart();

		}

        private bool isPaused;
	    private int activedHintCount;

        // Update is called once per frame
        void Update ()
		{
            if(firstUpdate)
            {
                firstUpdate = false;
            }

            onGameUpdate();
		}

        public void ObjectUpdate(GameObject obj)
        {
            ObjectInfo info = obj.GetComponent<ObjectInfo>();

            if (info != null)
            {
                // onFirstDrag is true only while ObjectModifier runs, so the first update of a new
                // clone calls DoOnDragStart and later ones call DoOnDrag.
                if (onFirstDrag)
                    info.DoOnDragStart();
                else
                    info.DoOnDrag();
            }
        }

		/// <summary>
		/// Returns false when the object was docked, or when it neither goes back nor is deleted.
		/// When a matching area refuses docking, it returns DeleteAfterMouseUp. Otherwise it
		/// returns true with destroyStyle set. destroyTime is the object's BackTime, or 0.5 when it
		/// has no ObjectInfo.
		/// </summary>
		public bool DoDestroyObject(GameObject obj, Vector2 finalPos, out UIDrag.DestroyAnimationStyle destroyStyle, out float destroyTime)
		{
		    destroyStyle = UIDrag.DestroyAnimationStyle.None;

		    ObjectInfo info = obj.GetComponent<ObjectInfo>();

		    if (info != null)
		        destroyTime = info.BackTime;
		    else
		        destroyTime = 0.5f;

		    // hide all hint
            if (activedHintCount > 0)
            {
                // Every Hint entry that is active in the hierarchy is stopped, reset and hidden,
                // not only the counted ones; the counter then returns to zero.
                for (int i = 0; i < Hint.Length; i++)
                {
                    if (Hint[i].activeInHierarchy)
                    {
                        SeldadorSpriteCtrl spriteCtrl = Hint[i].GetComponentInChildren<SeldadorSpriteCtrl>();
                        spriteCtrl.StopAnim();
                        spriteCtrl.ReSet();
                        Hint[i].SetActive(false);
                    }
                }
                activedHintCount = 0;
            }

		    if (info == null) // just a normal object
		        return true;

			// Areas are checked in the object's listed order. The first one that is an active
			// DockPanel and contains finalPos decides the outcome.
			for (int i = 0; i < info.Area.Length; i++)
			{
				GameObject area = info.Area[i];

                bool hasArea = false;

				// 判断当前的Area是否是有效的Area
				for (int j = 0; j < DockPanels.Length; j++)
				{
					// An area counts only if it appears in DockPanels and that panel is active.
					if (DockPanels[j].gameObject == area && DockPanels[j].IsActive)
					{
                        hasArea = true;
                        break;
					}
				}

                if (!hasArea)
                {
                    continue;
                }

				RectTransform areaRT = area.GetComponent<RectTransform>();
			    DockPanel areaDockPanel = area.GetComponent<DockPanel>();

			    Vector2 min, max;
			    // Bounds are taken in UIRoot canvas space, and the containment test below includes
			    // the edges.
			    UnityUIUtility.GetRectRangeInUICanvas(areaRT, UIRoot, out min, out max);

				if (finalPos.x >= min.x && finalPos.x <= max.x && finalPos.y >= min.y && finalPos.y <= max.y)
				{
                    // set to area if succeed
                    if (info.DockAfterMouseUp)
                    {
                        RectTransform objectRT = obj.GetComponent<RectTransform>();

                        if (info.IsAreaAsParent)
                        {
                            // The object becomes a child of the dock area. Otherwise it goes under
                            // CloneParent or, failing that, UIRoot, so the source dock is left
                            // unchanged.
                            objectRT.parent = area.transform;
                        }
                        else
                        {
                            // for copy (generate using DOCK)
                            if(info.CloneParent != null) //用于固定生成物体容器不是Dock的情况，多用于生成物体拒绝放置之后保持原样的情况
                                objectRT.parent = info.CloneParent.transform;
                            else
                                objectRT.parent = UIRoot.transform; //原Dock不会发生变化
                        }


                        // Snaps to the area's world position and multiplies the scales: area scale
                        // 0.5 and object scale 2 give 1.
                        objectRT.position = areaRT.position;
                        objectRT.localScale = Vector3.Scale(areaRT.localScale, objectRT.localScale);

						// 成功放置
						info.DockedArea = area;
						info.DoBack = false;
						// A panel holds one docked object; any previous one is destroyed and
						// replaced.
						if (areaDockPanel.DockedObject != null)
						{
							DestroyObject(areaDockPanel.DockedObject);
						}

						areaDockPanel.DockedObject = obj;

						info.DoOnDragEnd(true, areaDockPanel);

						return false;
					}
					else
					{
						// 放置失败
						// 发现有旧有的放置物余留
						if (areaDockPanel.DockedObject != null)
						{
							// Even when docking is refused, the object already docked there is
							// destroyed.
							DestroyObject(areaDockPanel.DockedObject);
						}
						destroyStyle = UIDrag.DestroyAnimationStyle.None;

						info.DoOnDragEnd(false, areaDockPanel);

						return info.DeleteAfterMouseUp;
					}
				}
			}

			// No active area contained the drop point.
			info.DoOnDragEnd(false, null);

			// DoBack picks an animated return, which is destroyed afterwards only when
			// DeleteAfterMouseUp is set.
			if (info.DoBack)
			{
				if (info.DeleteAfterMouseUp)
					destroyStyle = UIDrag.DestroyAnimationStyle.Back;
				else
					destroyStyle = UIDrag.DestroyAnimationStyle.BackNotDestroy;
			}
			else
			{
			    if (info.DeleteAfterMouseUp)
			        destroyStyle = (UIDrag.DestroyAnimationStyle)info.DestroyObjStyle;
                else //不需要清除也不需要动画
                    return false;
			}
			return true; // 保持默认
		}

		void onDragStart(GameObject obj)
		{
			ObjectInfo info = obj.GetComponent<ObjectInfo>();

			// Picking up a docked object frees its panel and clears the object's link to it.
			if (info.DockedArea != null)
			{
				info.DockedArea.GetComponent<DockPanel>().DockedObject = null;
				info.DockedArea = null;
			}
		}

		public bool ObjectFilter(GameObject obj)
		{
			// Each positive count rejects one pick-up and is used up: a value of 2 rejects the
			// next two calls.
			if (sceneLock > 0)
			{
				sceneLock--;
				 return false;
			}

			ObjectInfo info = obj.GetComponent<ObjectInfo>();

			// Objects with no ObjectInfo, or locked ones, are rejected; otherwise the object's own
			// check decides.
			if (info == null || info.IsLocked)
				return false;

			return info.DoOnCheck();
		}

        public void ObjectModifierEx(GameObject clone, GameObject orig)
        {
            // Clears the second drag system's events, then follows the common path.
            UIDragSystem2.ClearEvent();
            ObjectModifier(clone, orig);
        }

        public void ObjectModifier(GameObject clone, GameObject orig)
        {
            ObjectInfo info = clone.GetComponent<ObjectInfo>();

            // The order matters: the flag makes ObjectUpdate call DoOnDragStart, then onDragStart
            // frees the old dock, and the flag is reset at the end.
            onFirstDrag = true;
            var area = info.Area;

            ObjectUpdate(clone);

			onDragStart(clone);

			if (area != null && area.Length > 0) {
				foreach (var a in area) {
					DockPanel dockPanel = a.GetComponent<DockPanel>();
					// The loop stops at the first area without a DockPanel, skipping the rest of
					// the list.
					if (dockPanel == null)
						break;


					if(!dockPanel.IsActive) continue;

					// Hint切换到场景里
                    GameObject hint = dockPanel.Hint;

                    if (hint != null)
                    {
                        hint.SetActive(true);

                        SeldadorSpriteCtrl spriteCtrl = hint.GetComponentInChildren<SeldadorSpriteCtrl>();
                        // Plays the hint's child sprite animation and counts it, so
                        // DoDestroyObject knows hints must be hidden.
                        spriteCtrl.PlayAnim();

                        activedHintCount ++;
                    } 
				}
			}

			onFirstDrag = false;
		}

		public void DropDownListObjectModifier (GameObject obj, float val)
		{
            RectTransform rt = obj.GetComponent<RectTransform>();

            // Scale grows linearly over the first half of the value, so val 0.25 gives 0.5. From
            // 0.5 up the scale stays at 1.
            if (val < 0.5f)
            {
                rt.localScale = new Vector3(val / 0.5f, val / 0.5f, val / 0.5f);
            }
            else
            {
                rt.localScale = new Vector3(1f, 1f, 1f);
            } 
		}
	}
}
