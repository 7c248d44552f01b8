/*
 * Pages a horizontal ScrollRect in equal steps and keeps a row of indicator dots and the Next and
 * Back buttons in step with the current page. Page i sits at normalized position i * pageVal;
 * lastPointID holds the current page index and lastPoint its position. Buttons call NextPage,
 * BackPage or ToPoint, while drags go through OnBeginDrag, which records the nearest page, and
 * OnEndDrag, which steps to a neighbour or springs back. Moves are animated with iTween: its
 * onupdate writes the position through tweenvalue, and its onstart and oncomplete call
 * tweencomplete to refresh lastPoint and the button states.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class ScrollRectCtrl : MonoBehaviour,IBeginDragHandler, IEndDragHandler
{

    /// <summary>
    /// The scroll view being paged; only its horizontalNormalizedPosition is read and written.
    /// </summary>
    public ScrollRect SR;
    public Button NextBtn;
    public Button BackBtn;
    /// <summary>
    /// When true, the current dot shows ChangeSpr[1] and the rest ChangeSpr[0]; when false, sprites
    /// are left alone and the current dot is opaque white while the others are white at half alpha.
    /// </summary>
    public bool UseSpr = false;
    //圓點的父物件
    public RectTransform DotPar;
    //物件中，所有圓點
    private Image[] Dot;
    public Sprite[] ChangeSpr;

    /// <summary>
    /// NextPage and BackPage step this by one, and the interactable states set in tweencomplete
    /// disable Back on the first page and Next on the last.
    /// </summary>
    public int lastPointID = 0;
    /// <summary>
    /// Compared in Page against the release position to decide whether a drag went far enough to
    /// change page.
    /// </summary>
    public float lastPoint = 0;
    /// <summary>
    /// Normalized distance between neighbouring pages, set once in Start.
    /// </summary>
    public float pageVal = 0;

    void Start()
    {

        //設定圓點的數量
        Dot = new Image[DotPar.childCount];
        for (int i = 0; i < DotPar.childCount; i++)
        {
            // Each child of DotPar must carry an Image; children are taken in hierarchy order, so
            // child i marks page i.
            Dot[i] = DotPar.GetChild(i).GetComponent<Image>();
            if (UseSpr)
            {
                Dot[i].sprite = ChangeSpr[0];
            }
        }
        if (UseSpr)
        {
            Dot[0].sprite = ChangeSpr[1];
        }
        // Splits the 0..1 range into Dot.Length - 1 gaps; for example 5 dots give pageVal 0.25 and
        // pages at 0, 0.25, 0.5, 0.75 and 1.
        pageVal = 1 / (float)(Dot.Length - 1);
        // Highlights the page nearest the scroll view's starting position, so the dots follow
        // where it really is rather than assuming page 0.
        DataUpdate();
    }




    /// <summary>
    /// Jumps straight to page 0 without animation and leaves only Next usable.
    /// </summary>
    public void ReSet()
    {
        ToPoint(0);
        NextBtn.interactable = true;
        BackBtn.interactable = false;
    }
    //捲動到"某一區塊"的時候更改資料	
    public void DataUpdate()
    {
        //記錄自己的位置
        float nearestDistance = 1;
        // The strict < keeps the lower index on a tie; for example, with pageVal 0.25 and position
        // 0.37, page 1 (distance 0.12) wins over page 2 (distance 0.13).
        float nearestPage = 0;

        //讓資料與位置符合
        for (int i = 0; i < Dot.Length; i++)
        {
            if (Mathf.Abs(i * pageVal - SR.horizontalNormalizedPosition) < nearestDistance)
            {
                nearestPage = i;
                nearestDistance = Mathf.Abs(i * pageVal - SR.horizontalNormalizedPosition);
            }
        }
        for (int i = 0; i < Dot.Length; i++)
        {
            if (UseSpr)
            {
                if (i == nearestPage)
                {
                    Dot[i].sprite = ChangeSpr[1];
                }
                else
                {
                    Dot[i].sprite = ChangeSpr[0];
                }
            }
            else
            {
                if (i == nearestPage)
                {
                    Dot[i].color = Color.white;
                }
                else
                {
                    Dot[i].color = new Color(1, 1, 1, 0.5f);
                }
            }

        }

        // tweencomplete reads lastPointID, which this method does not change, so the buttons
        // follow lastPointID rather than the page found above.
        tweencomplete();
    }



    //捲動到"某一個點"
    public void ToPoint(int ID)
    {
        // Stopping the running tween first keeps its onupdate from writing an old target back into
        // the scroll view after the jump.
        iTween.Stop(gameObject);
        lastPointID = ID;
        SR.horizontalNormalizedPosition = ID * pageVal;
        for (int i = 0; i < Dot.Length; i++)
        {
            if (UseSpr)
            {
                if (i == ID)
                {
                    Dot[i].sprite = ChangeSpr[1];
                }
                else
                {
                    Dot[i].sprite = ChangeSpr[0];
                }
            }
            else
            {
                if (i == ID)
                {
                    Dot[i].color = Color.white;
                }
                else
                {
                    Dot[i].color = new Color(1, 1, 1, 0.5f);
                }
            }

        }
        tweencomplete();
    }

    public void NextPage()
    {
        iTween.Stop(gameObject);
        lastPointID += 1;
        // The running tween is stopped so the new one starts from the live position, one page past
        // the current one.
        lastPoint = pageVal * lastPointID;
        ClickPage();
    }
    public void BackPage()
    {
        iTween.Stop(gameObject);
        // Same as NextPage, one page back.
        lastPointID -= 1;
        lastPoint = pageVal * lastPointID;
        ClickPage();
    }


    #region UI交互
    /// <summary>
    /// Halts any page tween so tweenvalue does not fight the drag, then records the page nearest
    /// the drag's start as lastPointID and lastPoint for Page to compare against.
    /// </summary>
    public void OnBeginDrag(PointerEventData data)
    {
        iTween.Stop(gameObject);
        float nearestDistance = 1;

        //讓資料與位置符合
        for (int i = 0; i < Dot.Length; i++)
        {
            if (Mathf.Abs(i * pageVal - SR.horizontalNormalizedPosition) < nearestDistance)
            {
                lastPointID = i;
                lastPoint = pageVal * i;
                nearestDistance = Mathf.Abs(i * pageVal - SR.horizontalNormalizedPosition);
            }
        }



    }
    /// <summary>
    /// On release, Page steps one page in the drag direction or springs back.
    /// </summary>
    public void OnEndDrag(PointerEventData data)
    {
        Page();
    }

    #endregion

    #region TWEEN結束

    //捲動到"某一個定點位置"
    private void ClickPage()
    {
        // Target for the page already chosen by NextPage or BackPage; lastPointID 3 with pageVal
        // 0.25 gives 0.75.
        float targetPoint = 0;
        targetPoint = lastPointID * pageVal;

        for (int i = 0; i < Dot.Length; i++)
        {
            if (UseSpr)
            {
                if (i == lastPointID)
                {
                    Dot[i].sprite = ChangeSpr[1];
                }
                else
                {
                    Dot[i].sprite = ChangeSpr[0];
                }
            }
            else
            {
                if (i == lastPointID)
                {
                    Dot[i].color = Color.white;
                }
                else
                {
                    Dot[i].color = new Color(1, 1, 1, 0.5f);
                }
            }

        }
        // iTween finds tweenvalue and tweencomplete by name; calling tweencomplete from onstart as
        // well as oncomplete makes the buttons change as soon as the move begins.
        iTween.ValueTo(gameObject, iTween.Hash(
                                "from", SR.horizontalNormalizedPosition,
                                "to", targetPoint,
                                "speed", 0.25f,
                                "easetype", iTween.EaseType.easeOutQuad,
                                "onupdate", "tweenvalue",
                                        "ignoretimescale", true,
                                "oncomplete", "tweencomplete",
                                "onstart", "tweencomplete"));
    }


    //捲動到"某一個定點位置"
    private void Page()
    {
        //控制範圍只在1到0之間
        if (SR.horizontalNormalizedPosition > 0 && SR.horizontalNormalizedPosition < 1)
        {
            //記錄自己應該停留的位置
            //距離>0.02f
            float targetPoint = 0;
            // A release more than 0.02 from lastPoint moves exactly one page in the drag
            // direction, however far the drag went; otherwise the tween returns to lastPoint. With
            // pageVal 0.25 and lastPoint 0.5, releasing at 0.58 goes to page 3 (target 0.75),
            // while releasing at 0.51 springs back to 0.5.
            if (Mathf.Abs(lastPoint - SR.horizontalNormalizedPosition) > 0.02f)
            {
                if (lastPoint > SR.horizontalNormalizedPosition)
                {
                    lastPointID -= 1;
                }
                else
                {
                    lastPointID += 1;
                }
            }

            targetPoint = lastPointID * pageVal;

            for (int i = 0; i < Dot.Length; i++)
            {
                if (UseSpr)
                {
                    if (i == lastPointID)
                    {
                        Dot[i].sprite = ChangeSpr[1];
                    }
                    else
                    {
                        Dot[i].sprite = ChangeSpr[0];
                    }
                }
                else
                {
                    if (i == lastPointID)
                    {
                        Dot[i].color = Color.white;
                    }
                    else
                    {
                        Dot[i].color = new Color(1, 1, 1, 0.5f);
                    }
                }

            }

            iTween.ValueTo(gameObject, iTween.Hash(
                                    "from", SR.horizontalNormalizedPosition,
                                    "to", targetPoint,
                                    "speed", 0.25f,
                                    "easetype", iTween.EaseType.easeOutQuad,
                                    "onupdate", "tweenvalue",
                                            "ignoretimescale", true,
                                    "oncomplete", "tweencomplete",
                                    "onstart", "tweencomplete"));
        }
        else
        {

            //記錄自己的位置
            float nearestDistance = 1;
            // At or past either end no tween runs: lastPointID becomes the nearest page and the
            // dots and buttons are set directly.
            float nearestPage = 0;

            //讓資料與位置符合
            for (int i = 0; i < Dot.Length; i++)
            {
                if (Mathf.Abs(i * pageVal - SR.horizontalNormalizedPosition) < nearestDistance)
                {
                    nearestPage = i;
                    nearestDistance = Mathf.Abs(i * pageVal - SR.horizontalNormalizedPosition);
                }
            }
            lastPointID = (int)nearestPage;
            for (int i = 0; i < Dot.Length; i++)
            {
                if (UseSpr)
                {
                    if (i == nearestPage)
                    {
                        Dot[i].sprite = ChangeSpr[1];
                    }
                    else
                    {
                        Dot[i].sprite = ChangeSpr[0];
                    }
                }
                else
                {
                    if (i == nearestPage)
                    {
                        Dot[i].color = Color.white;
                    }
                    else
                    {
                        Dot[i].color = new Color(1, 1, 1, 0.5f);
                    }
                }

            }

            tweencomplete();
        }

    }

    /// <summary>
    /// Write target for iTween's onupdate; iTween calls it by name, so renaming it stops every page
    /// animation from moving the view.
    /// </summary>
    void tweenvalue(float num)
    {
        SR.horizontalNormalizedPosition = num;

    }

    /// <summary>
    /// Called from DataUpdate, ToPoint, the no-tween branch of Page and as iTween's onstart and
    /// oncomplete.
    /// </summary>
    void tweencomplete()
    {
        lastPoint = lastPointID * pageVal;
        if (lastPointID == 0)
        {
            BackBtn.interactable = false;
        }
        else
        {
            BackBtn.interactable = true;
        }

        if (lastPointID == (Dot.Length - 1))
        {
            NextBtn.interactable = false;
        }
        else
        {
            NextBtn.interactable = true;
        }
    }
    #endregion

}
