using UnityEngine;
using BelteMex.Tween;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace BelteMex.UnityUI{
    [AddComponentMenu("SELRENO/UnityUI/UIDrag")]
    [SLua.CustomLuaClass(Inclusive = true)]
    public class UIDrag : MonoBehaviour
    {

#region Private Variable
        public int ExcuteOrder;
        [SerializeField]
        private bool _IsActive =true;
        [SerializeField]
        private int deactiveDepth = 0;

        CanvasScaler Scaler;

    	public GameObject UIRoot;
    	public Canvas [] CanvasListToDrag;
    	public CustomSetting CustomSetting;
    	public Vector2 HitPosition;
        public bool ModifyCloneOnly = true;
        public bool ManagedUpdate = false;
        public bool DoBreak;

        bool ignoreOneFrame = false;

    	Camera ViewCamera;

    	int lastScreenWidth;
    	int lastScreenHeight;


    	GraphicRaycaster [] raycstList;
#if UNITY_EDITOR
    	[HideInInspector]
#endif
    	bool old_isMouseDown = false;
#if UNITY_EDITOR
    	[HideInInspector]
#endif
    	bool isMouseDown = false; 
#if UNITY_EDITOR
    	[HideInInspector]
#endif
    	bool hitObj = false;
#if UNITY_EDITOR
    	[HideInInspector]
#endif
    	Vector2 objectOriginalPos;
    	Vector2 firstPos;
    	GameObject selectObj;
        UIDragObject buttonObj;
    	Vector2 firstObjPos;

        UIParentItem selectPI;

        UIDragElement selectElement;


#endregion

#region Public Variable

        public Camera CurrentCamera = null;

        public string DoDestroyObjectMethod = "";
        public DoDestroyObjectDelegate DoDestroyObject;
        public Component CurMonoBehaviour1;
        public Component Notify1;

        public string ObjectFilterMethod = "";
        public ObjectFilterDelegate ObjectFilter;
        public Component CurMonoBehaviour2;
        public Component Notify2;

        public string ObjectModifierMethod = "";
        public ObjectModifierDelegate ObjectModifier;
        public Component CurMonoBehaviour3;
        public Component Notify3;

        public string ObjectUpdateMethod = "";
        public ObjectUpdateDelegate ObjectUpdate;
        public Component CurMonoBehaviour4;
        public Component Notify4;



        public string OnMouseDownMethod = "";
        public System.Action OnMouseDown;
        public Component CurMonoBehaviour5;
        public Component Notify5;
        
        public string OnMouseUpMethod = "";
        public System.Action OnMouseUp;
        public Component CurMonoBehaviour6;
        public Component Notify6;

#endregion

#region UI Integration
        [SLua.DoToLua]
        public bool IsActive
        {
            get
            {
                return _IsActive;
            }
            set
            {
                if(_IsActive!=value)
                {
                    if(value)
                    {
                        deactiveDepth = 0;
                    }
                    else
                    {
                        if(deactiveDepth<=0)
                            deactiveDepth=1;
                    }
                }
                _IsActive = value;
            }
        }
        [SLua.DoToLua]
        public void Active()
        {
            --deactiveDepth;
            if(deactiveDepth<=0)
            {
                deactiveDepth=0;
                _IsActive = true;
            }
        }
        [SLua.DoToLua]
        public void Deactive()
        {
            _IsActive = false;
            ++deactiveDepth;
        }
        [SLua.DoToLua]
        public void ClearEvent()
        {
            ignoreOneFrame = true;
            old_isMouseDown = false;
            isMouseDown = false;
            hitObj = false;
            selectObj = null;
            selectPI = null;
            selectElement = null;
            buttonObj = null;
        }

        public void UpdateCanvasListToDrag()
        {
            if( CanvasListToDrag != null )
            {
                raycstList = new GraphicRaycaster[CanvasListToDrag.Length];
                for( int i = 0 ; i < CanvasListToDrag.Length; ++i )
                {
                    raycstList[i] = CanvasListToDrag[i].GetComponent<GraphicRaycaster>();
                }
            }
        }
#endregion

#region static member

        private static List<UIDrag> excuteOrder = new List<UIDrag>();

        private static int uidragcmp(UIDrag a, UIDrag b)
        {
            if (a.ExcuteOrder > b.ExcuteOrder)
            {
                return -1;
            }
            else if (a.ExcuteOrder < b.ExcuteOrder)
            {
                return 1;
            }

            return 0;
        }

        void OnDestroy()
        {
            excuteOrder.Remove(this);
        }
#endregion
        void Awake()
        {
            if(!ManagedUpdate && !excuteOrder.Contains(this))
            {
                excuteOrder.Add(this);
                excuteOrder.Sort(uidragcmp);
            }


            if(CurrentCamera == null)
            {
                ViewCamera = CustomSetting.MainCamera;
            }
            else
            {
                ViewCamera = CurrentCamera;
            }


            DoDestroyObject = AppUtility.MakeDelegate<DoDestroyObjectDelegate>(CurMonoBehaviour1,DoDestroyObjectMethod);
            ObjectFilter = AppUtility.MakeDelegate<ObjectFilterDelegate>(CurMonoBehaviour2,ObjectFilterMethod);
            ObjectModifier = AppUtility.MakeDelegate<ObjectModifierDelegate>(CurMonoBehaviour3,ObjectModifierMethod);
            ObjectUpdate = AppUtility.MakeDelegate<ObjectUpdateDelegate>(CurMonoBehaviour4,ObjectUpdateMethod);
            OnMouseDown = AppUtility.MakeDelegate<System.Action>(CurMonoBehaviour5,OnMouseDownMethod);
            OnMouseUp = AppUtility.MakeDelegate<System.Action>(CurMonoBehaviour6,OnMouseUpMethod);

            if(ObjectFilter == null)
            {
                ObjectFilter = DefaultObjectFilter;
            }

            if( UIRoot == null )
            {
                UIRoot = gameObject;
            }

            if( CanvasListToDrag != null && CanvasListToDrag.Length > 0 )
            {
                UpdateCanvasListToDrag();
            }
            else
            {
                Canvas [] cls = UIRoot.GetComponentsInChildren<Canvas>();

                List<GraphicRaycaster> tmp_raycstList = new List<GraphicRaycaster>();

                foreach( Canvas c in cls )
                {
                    GraphicRaycaster r = c.GetComponent<GraphicRaycaster>();
                    if( r != null )
                    {
                        tmp_raycstList.Add( r );
                    }
                }

                raycstList = tmp_raycstList.ToArray();
            }


            Scaler = UIRoot.GetComponent<CanvasScaler>();
            
            lastScreenWidth = ViewCamera.pixelWidth;
            lastScreenHeight = ViewCamera.pixelHeight;
            
            CalculateScalerOffsetAndScale();

        }

        static bool DefaultObjectFilter(GameObject go)
        {
            return true;
        }




        private Vector2 m_ScalerOffset;
        private float m_ScalerScale;

        private void CalculateScalerOffsetAndScale()
        {
            Vector2 offset = new Vector2(0.0f, 0.0f); ;
            float scale = 1f;




            if (Scaler.screenMatchMode == CanvasScaler.ScreenMatchMode.Expand)
            {
                float src = Scaler.referenceResolution.x / Scaler.referenceResolution.y;
                float des = (float)ViewCamera.pixelWidth / ViewCamera.pixelHeight;

                if (src > des)
                {
                    float GapHeight = ViewCamera.pixelHeight - (Scaler.referenceResolution.y / Scaler.referenceResolution.x) * ViewCamera.pixelWidth;
                    offset = new Vector2(0,-GapHeight * 0.5f);
                    scale = Scaler.referenceResolution.x / ViewCamera.pixelWidth;
                }
                else if (src < des)
                {
                    float GapWidth = ViewCamera.pixelWidth - (Scaler.referenceResolution.x / Scaler.referenceResolution.y) * ViewCamera.pixelHeight;
                    offset = new Vector2(-GapWidth * 0.5f, 0);
                    scale = Scaler.referenceResolution.y / ViewCamera.pixelHeight;
                }
                else 
                {
                    offset = new Vector2(0, 0);
                    scale = Scaler.referenceResolution.x / ViewCamera.pixelWidth;
                }
            }
            else if (Scaler.screenMatchMode == CanvasScaler.ScreenMatchMode.MatchWidthOrHeight)
            {

                float CSScaleFactor_Heigh = Mathf.Pow((Scaler.referenceResolution.y / Scaler.referenceResolution.x) / (ViewCamera.pixelHeight / (float)ViewCamera.pixelWidth), Scaler.matchWidthOrHeight);
                float CSScaleFactor_width = Mathf.Pow((Scaler.referenceResolution.x / Scaler.referenceResolution.y) / ((float)ViewCamera.pixelWidth / ViewCamera.pixelHeight), 1f - Scaler.matchWidthOrHeight);

                scale = Scaler.referenceResolution.x / ViewCamera.pixelWidth * CSScaleFactor_Heigh;

                offset = new Vector2((Scaler.referenceResolution.x / scale - ViewCamera.pixelWidth) * 0.5f,
                                                (Scaler.referenceResolution.y / scale - ViewCamera.pixelHeight) * 0.5f);
            }
            else if (Scaler.screenMatchMode == CanvasScaler.ScreenMatchMode.Shrink)
            {
                float src = Scaler.referenceResolution.x / Scaler.referenceResolution.y;
                float des = (float)ViewCamera.pixelWidth / ViewCamera.pixelHeight;

                if (src < des)
                {
                    float GapHeight = ViewCamera.pixelHeight - (Scaler.referenceResolution.y / Scaler.referenceResolution.x) * ViewCamera.pixelWidth;
                    offset = new Vector2(0, -GapHeight * 0.5f);

                    scale = Scaler.referenceResolution.x / ViewCamera.pixelWidth;

                }
                else if (src > des)
                {
                    float GapWidth = ViewCamera.pixelWidth - (Scaler.referenceResolution.x / Scaler.referenceResolution.y) * ViewCamera.pixelHeight;
                    offset = new Vector2(-GapWidth * 0.5f, 0);

                    scale = Scaler.referenceResolution.y / ViewCamera.pixelHeight;
                }
                else {
                    offset = new Vector2(0, 0);
                    scale = Scaler.referenceResolution.x / ViewCamera.pixelWidth;
                }


            }

            m_ScalerOffset = offset;
            m_ScalerScale = scale;
        }
        [SLua.DoToLua]
        public Vector2 InvTransformMouse(Vector2 uiPos)
        {
            Vector2 ret = uiPos;
            ret.x += Scaler.referenceResolution.x * 0.5f;
            ret.y += Scaler.referenceResolution.y * 0.5f;

            ret /= m_ScalerScale;
            ret -= m_ScalerOffset;

            return ret;
        }

        [SLua.DoToLua]
        public Vector2 TransformMouse(Vector2 mousePos)
        {
            Vector2 ret = mousePos;
            ret += m_ScalerOffset;
            ret *= m_ScalerScale;
            ret.x -= Scaler.referenceResolution.x * 0.5f;
            ret.y -= Scaler.referenceResolution.y * 0.5f;
            return ret;
        }

        [SLua.DoToLua]
        public Vector2 TransformMouseCurrent(Vector2 mousePos, GameObject current)
        {
            Vector2 ret = mousePos;
            ret += m_ScalerOffset;
            ret *= m_ScalerScale;
            ret.x -= Scaler.referenceResolution.x * 0.5f;
            ret.y -= Scaler.referenceResolution.y * 0.5f;

            Matrix4x4 m = current.transform.localToWorldMatrix.inverse * UIRoot.transform.localToWorldMatrix;

            return m.MultiplyPoint(ret);

        }
        [SLua.DoToLua]
        public Vector2 TransformMouse(Vector2 mousePos, GameObject current)
        {
            
            Vector2 ret = mousePos;
            ret += m_ScalerOffset;
            ret *= m_ScalerScale;
            ret.x -= Scaler.referenceResolution.x * 0.5f;
            ret.y -= Scaler.referenceResolution.y * 0.5f;

            

            Matrix4x4 m = current.transform.parent.localToWorldMatrix.inverse * UIRoot.transform.localToWorldMatrix;

            return m.MultiplyPoint(ret);

            
        }

        Vector2 TransformWorld(Vector2 worldPoint)
        {
            Vector2 ret = worldPoint;
            ret.x += Scaler.referenceResolution.x * 0.5f;
            ret.y += Scaler.referenceResolution.y * 0.5f;

            ret /= m_ScalerScale;
            ret -= m_ScalerOffset;

            return ret;
        }


        void Scale_onUpdate(object sender, float value, RunState state)
        {
            object [] datas = sender as object [];

            Vector2 firstScale = (Vector2)datas[1];
            
            RectTransform rt = datas[0] as RectTransform;
            if( rt != null )
            {
               Vector3 ls =  rt.localScale;
               ls.x = firstScale.x * value;
               ls.y = firstScale.y * value;
               rt.localScale = ls;
            }
            
        }
        

        static void destroy(GameObject toDeleteObject)
        {
            UIDragObject item = toDeleteObject.GetComponent<UIDragObject>();
            if ( item != null )
            {
                if ( item.OnObjectDestroy != null )
                {
                    item.OnObjectDestroy(item);
                }
            }
            
            GameObject.DestroyObject(toDeleteObject);
        }

        System.Collections.IEnumerator Scale_DestroyCo(GameObject toDeleteObject, float time)
        {
            RectTransform rt = toDeleteObject.GetComponent<RectTransform>();

            Vector2 firstScale = new Vector2(1.0f,1.0f);

            if (rt != null)
            {
                firstScale = new Vector2(rt.localScale.x,rt.localScale.y);
            }

            object [] datas = new object[2];
            datas[0] = rt;
            datas[1] = firstScale;

            System.Collections.IEnumerator it = TweenFunction.Run(datas, 1, 0, time, TweenFunction.easeInOutQuad, Scale_onUpdate);

            while (it.MoveNext())
            {
                yield return it.Current;
            }

            destroy(toDeleteObject);
        }

        void AlphaColor_onUpdate(object sender, float value, RunState state)
        {
            Image[] data = sender as Image[];
            for (int i = 0; i < data.Length; ++i)
            {
                Color ret = data[i].color;
                data[i].color = new Color(ret.r, ret.g, ret.b, value);
            }
        }

        void AlphaColor_onUpdate2(object sender, float value, RunState state)
        {
            CanvasGroup data = sender as CanvasGroup;
            data.alpha = value;
        }

        System.Collections.IEnumerator AlphaColor_DestroyCo(GameObject toDeleteObject, float time)
        {

            CanvasGroup alpha = toDeleteObject.GetComponent<CanvasGroup>();

            object data;
            OnUpdateDelegate onupdate;
            if( alpha == null )
            {
                data = toDeleteObject.GetComponentsInChildren<Image>();
                onupdate = AlphaColor_onUpdate;
            }
            else
            {
                data = alpha;
                onupdate = AlphaColor_onUpdate2;
            }


            System.Collections.IEnumerator it = TweenFunction.Run(data, 1, 0, time, TweenFunction.easeInOutQuad, onupdate);
            while (it.MoveNext())
            {
                yield return it.Current;
            }

            destroy(toDeleteObject);
        }


        void Back_onUpdate(object sender, float value, RunState state)
        {
            object[] datas = sender as object[];
            Vector2 from = (Vector2)datas[1];
            Vector2 to = (Vector2)datas[2];
            
            RectTransform rt = datas[0] as RectTransform;
            if (rt != null)
            {
                Vector3 ls = rt.anchoredPosition3D;
                Vector2 newVal = from * value + to * (1.0f - value);
                ls.x = newVal.x;
                ls.y = newVal.y;
                rt.anchoredPosition3D = ls;
            }

        }

        System.Collections.IEnumerator Back_DestroyCo(GameObject toDeleteObject, float time,Vector2 from,Vector2 to)
        {
            object[] datas = new object[3];
            datas[0] = toDeleteObject.GetComponent<RectTransform>();
            datas[1] = from;
            datas[2] = to;

            System.Collections.IEnumerator it = TweenFunction.Run(datas, 1, 0, time, TweenFunction.easeInOutQuad, Back_onUpdate);

            while (it.MoveNext())
            {
                yield return it.Current;
            }

            destroy(toDeleteObject);
        }

        System.Collections.IEnumerator Back_NotDestroyCo(GameObject toDeleteObject, float time, Vector2 from, Vector2 to)
        {
            object[] datas = new object[3];
            datas[0] = toDeleteObject.GetComponent<RectTransform>();
            datas[1] = from;
            datas[2] = to;

            System.Collections.IEnumerator it = TweenFunction.Run(datas, 1, 0, time, TweenFunction.easeInOutQuad, Back_onUpdate);

            while (it.MoveNext())
            {
                yield return it.Current;
            }

            UIDragObject drag = toDeleteObject.GetComponent<UIDragObject>();
            if (drag != null)
            {
                drag.Dragable = true;
            }
        }

        public void SetMouseDownObjectWithoutDownEvent(UIDragElement obj)
        {
            SetMouseDownObject(obj,false);
        }

        public void SetMouseDownObject(UIDragElement obj)
        {
            SetMouseDownObject(obj,true);
        }

        [SLua.DoToLua]
        public void SetMouseDownObject(UIDragElement obj,bool withDownEvent)
        {
            if( obj != null )
            {
                hitObj = true;
                isMouseDown = true;

                selectElement = obj;
                

                firstPos = TransformMouse( Input.mousePosition, this.selectElement.gameObject );
                firstObjPos = selectElement.rectTransform.anchoredPosition;
                
                if(withDownEvent)
                    selectElement.MouseDown( firstPos - firstObjPos);
            }
            else
            {
                hitObj = false;
                selectElement = null;
            }
        }


        public void UpdateAction()
        {
            if( lastScreenWidth != ViewCamera.pixelWidth || lastScreenHeight != ViewCamera.pixelHeight )
            { 
                lastScreenWidth = ViewCamera.pixelWidth;
                lastScreenHeight = ViewCamera.pixelHeight;

                CalculateScalerOffsetAndScale();
            }


            if (ignoreOneFrame)
            {
                ignoreOneFrame = false;
                return;
            }

            if (!_IsActive)
                return;	
            old_isMouseDown = isMouseDown;
            Vector2 mp = Input.mousePosition;
            if(isMouseDown && hitObj)
            {

                if( selectObj != null )
                {
                    RectTransform roc = selectObj.GetComponent<RectTransform>();
                    roc.anchoredPosition = firstObjPos + TransformMouse(mp, selectObj) - firstPos;
                    if( ObjectUpdate != null )
                    {
                        ObjectUpdate(selectObj);
                    }
                }
                else if( selectElement != null )
                {
                    RectTransform rt = selectElement.rectTransform;
                    rt.anchoredPosition = firstObjPos + TransformMouse( mp , selectElement.gameObject) - firstPos;

                    selectElement.MouseMove( rt.anchoredPosition - firstObjPos );

                }
                else if( selectPI != null )
                {
                    selectPI.OnUpdateMouseMove();
                }

            }

            if( Input.GetMouseButtonDown(0) && !isMouseDown )
            {
                isMouseDown = true;

                List<RaycastResult> reslist = new List<RaycastResult>();
                if( UnityUIUtility.GetPointerOverUIObject(raycstList , mp,  reslist ) )
                {


                    int bestIndex = -1;

                    DoBreak = false;

                    bool[] isCandidate = new bool[reslist.Count];
                    float[] layerDepth = new float[reslist.Count];
                    object[] candidates = new object[reslist.Count];
                    for (int i = 0; i < reslist.Count; ++i )
                    {
                        GameObject obj = reslist[i].gameObject;


                        UILayer interactable = obj.GetComponent<UILayer>();

                        bool doContinue = true; 
                        if(interactable != null)
                        {
                            if(interactable.enabled)
                            {
                                if(interactable.CheckFunction.IsEntrySet)
                                {
                                    Vector3 p = interactable.transform.localPosition;
                                    Vector2 rp = TransformMouse(mp, interactable.gameObject) - new Vector2(p.x, p.y);
                                    if( interactable.CheckFunction.Invoke(interactable.transform, rp))
                                    {
                                        layerDepth[i] = interactable.Depth;
                                    }
                                    else
                                    {
                                        doContinue = false;
                                        interactable = null;
                                    }
                                }
                                else
                                {
                                    layerDepth[i] = interactable.Depth;
                                }
                            }
                            else
                            {
                                interactable = null;
                            }
                            
                        }


                        if(doContinue)
                        {
                            UIThisItem item = obj.GetComponent<UIThisItem>();
                            UIDragObject target = item as UIDragObject;
                            UIDragElement body = item as UIDragElement;
                            if( target != null && target.Dragable && ObjectFilter(obj))
                            {
                                isCandidate[i] = true;
                                candidates[i] = target;
                            }
                            else if(body != null && body.Dragable )
                            {
                                isCandidate[i] = true;
                                candidates[i] = body;
                            }   
                            else 
                            {
                                if(interactable!=null)
                                {
                                    UIParentItem pItem = interactable.parentItem;
                                    if( pItem != null)
                                    {
                                        isCandidate[i] = true;
                                        candidates[i] = pItem;
                                    }
                                }

                            }
                            
                        }
                        if(DoBreak)
                        {
                            isMouseDown = false;
                            selectObj = null;
                            return;
                        }
                    }
                    for( int i = 0 ; i < reslist.Count ; ++i )
                    {
                        if(!isCandidate[i])
                            continue;

                        if(bestIndex>=0 )
                        {
                            if(layerDepth[i]<=layerDepth[bestIndex])
                            {
                                if(layerDepth[i] != layerDepth[bestIndex])
                                {
                                    continue;
                                }
                                else if(reslist[i].depth<=reslist[bestIndex].depth)
                                {
                                    if(reslist[i].sortingOrder <= reslist[bestIndex].sortingOrder)
                                    {
                                        continue;
                                    }
                                }
                            }
                        }
                        bestIndex = i;

                    }
                    if( bestIndex >= 0 && isCandidate[bestIndex] )
                    {

                        if( OnMouseDown != null )
                        {
                            OnMouseDown();
                        }


                        if( candidates[bestIndex] is UIParentItem)
                        {
                            UIParentItem parentItem = candidates[bestIndex] as UIParentItem;
                            if( parentItem.OnUpdateMouseDown( reslist[bestIndex]) == true)
                            {
                                selectPI = parentItem;
                                hitObj = true;
                            }
                        }
                        else if( candidates[bestIndex] is UIDragObject )
                        {
                            GameObject hitObject = reslist[bestIndex].gameObject;
                            UIDragObject dragObject  = candidates[bestIndex] as UIDragObject;
                            // Body process
                            if( dragObject.MainBody != null )
                            {
                                dragObject = dragObject.MainBody;
                                hitObject = dragObject.gameObject;
                            }
                            HitPosition = TransformMouse(mp,hitObject);
                            
                            if( dragObject.IsButtonMode == true )
                            {
                                buttonObj = dragObject;
                                if( buttonObj.OnButtonDown != null )
                                {
                                    dragObject.OnButtonDown(buttonObj);
                                }
                            }
                            else
                            {
                                RectTransform ort = hitObject.GetComponent<RectTransform>();

                                GameObject go;
                                if(dragObject.IsClone)
                                {
                                    go = hitObject;
                                    dragObject.IsFirstClone = false;
                                }
                                else
                                {
                                    
                                    go = GameObject.Instantiate( hitObject );
                                    dragObject = go.GetComponent<UIDragObject>();
                                    dragObject.IsClone = true;
                                    dragObject.IsFirstClone = true;
                                }

                                RectTransform rt = go.GetComponent<RectTransform>();
                                if( dragObject.CloneParent != null )
                                {
                                    rt.parent = dragObject.CloneParent.transform;
                                }
                                else
                                {
                                    rt.parent = UIRoot.transform;
                                }
                                rt.localScale = ort.localScale;
                                rt.rotation = ort.rotation;
                                rt.position = ort.position; 
                                objectOriginalPos = rt.anchoredPosition;

                                if(go != hitObject || !ModifyCloneOnly)
                                {
                                    if( ObjectModifier != null  )
                                    {
                                        ObjectModifier(go,hitObject);
                                    }
                                }

                                firstPos = TransformMouse(mp, go);
                                selectObj = go;
                                firstObjPos = go.GetComponent<RectTransform>().anchoredPosition;


                                hitObj = true;
                            }
                        }
                        else
                        {
                            UIDragElement element  = candidates[bestIndex] as UIDragElement;
                            this.selectElement = element.GetMouseDownElement( TransformMouse(mp, element.gameObject) - element.rectTransform.anchoredPosition);
                            if( this.selectElement != null)
                            {
                                hitObj = true;
                                
                                firstPos = TransformMouse(mp, this.selectElement.gameObject);
                                firstObjPos = this.selectElement.rectTransform.anchoredPosition;

                                this.selectElement.MouseDown( firstPos - firstObjPos );
                            }
                            else
                            {
                                isMouseDown = false;
                            }
                        }
                    }
                }


            }

            if( isMouseDown && Input.GetMouseButtonUp(0) )
            {
                UIDrag.DestroyAnimationStyle style = DestroyAnimationStyle.None;
                float destroyTime = 0.5f;
                if( selectObj != null && (DoDestroyObject == null || DoDestroyObject(selectObj, TransformMouse(mp), out style, out destroyTime)) )
                {
                   if( OnMouseUp != null )
                   {
                       OnMouseUp();
                   }

                   GameObject toDeleteObject = selectObj;

                   UIDragObject drag = toDeleteObject.GetComponent<UIDragObject>();
                   drag.Dragable = false;

                    switch (style)
                    {
                        case DestroyAnimationStyle.None:
                            destroy(toDeleteObject);
                            break;
                        case DestroyAnimationStyle.Back:
                            RectTransform rt = toDeleteObject.GetComponent<RectTransform>();
                            StartCoroutine(Back_DestroyCo(toDeleteObject, destroyTime, rt.anchoredPosition, objectOriginalPos));
                            break;
                        case DestroyAnimationStyle.BackNotDestroy:
                            RectTransform rt2 = toDeleteObject.GetComponent<RectTransform>();
                            StartCoroutine(Back_NotDestroyCo(toDeleteObject, destroyTime, rt2.anchoredPosition, objectOriginalPos));
                        break;
                        case DestroyAnimationStyle.AlphaColor:
                            StartCoroutine(AlphaColor_DestroyCo(toDeleteObject, destroyTime));
                            break;
                        case DestroyAnimationStyle.Scale:
                            StartCoroutine(Scale_DestroyCo(toDeleteObject, destroyTime));
                            break;
                    }
                }
                else if( selectElement != null )
                {
                    if( OnMouseUp != null )
                    {
                        OnMouseUp();
                    }
                    RectTransform rt = selectElement.rectTransform;
                    selectElement.MouseUp( rt.anchoredPosition - firstObjPos  );
                    this.selectElement = null;
                }
                else if( buttonObj != null )
                {
                    if( OnMouseUp != null )
                    {
                        OnMouseUp();
                    }
                    if( buttonObj.OnButtonUp != null )
                    {
                        buttonObj.OnButtonUp(buttonObj);
                    }
                    buttonObj = null;
                }
                else if(selectPI != null)
                {
                    if( OnMouseUp != null )
                    {
                        OnMouseUp();
                    }
                    selectPI.OnUpdateMouseUp();
                    selectPI = null;
                }


                selectObj = null;
                isMouseDown = false;
                hitObj = false;
            }
            
        }

        void Update()
        {
            // The first one in order that gets Update drives them all.
            if(!ManagedUpdate && excuteOrder.Count > 0 && excuteOrder.Find(d => d.isActiveAndEnabled) == this)
            {
                for(int i = 0 ; i < excuteOrder.Count; ++i)
                {
                    if(excuteOrder[i].gameObject.activeInHierarchy == true)
                        excuteOrder[i].UpdateAction();
                }
            }
        }


        public enum DestroyAnimationStyle
        {
            None,
            Back,
            BackNotDestroy,
            AlphaColor,
            Scale
        }


        public delegate bool DoDestroyObjectDelegate(GameObject obj, Vector2 finalPosition, out DestroyAnimationStyle destroyStyle, out float destroyTime);
        public delegate bool ObjectFilterDelegate(GameObject obj);
        public delegate void ObjectModifierDelegate(GameObject clone, GameObject orig);
        public delegate void ObjectUpdateDelegate(GameObject obj);



	}

}
