/*
 * Opens and closes MicroCircle by tweening its local position and scale between their values at
 * Start and zero. showmicrosee and closemicrosee each stop any unfinished tween. They then start a
 * move tween, applied through tween_onupdate, together with a scale tween. State holds the last
 * requested direction, and switchmicrosee flips it. In DemoMode, each left mouse click alternates
 * between opening and closing.
 */
using UnityEngine;

public class MicrocoseffectControl : MonoBehaviour {

	public GameObject MicroCircle;
	public float Mtime;
	/// <summary>
	/// True once the last tween has finished. A new tween stops the old one only while it is still
	/// unfinished.
	/// </summary>
	private bool animationCompleted = false;
	/// <summary>
	/// Counts DemoMode clicks: odd counts open the circle and even counts close it.
	/// </summary>
	private int clickCount=0;
	/// <summary>
	/// Local position and scale captured in Start; they are the targets when opening.
	/// </summary>
	private Vector3 oldpos;
	private Vector3 oldsca;
    public bool DemoMode = false;
    public bool Close = false;
    public bool State = false;
	// Use this for initialization
	void Start () {
		animationCompleted = false;
        // State starts true for an open circle, or false when Close collapses the circle to zero
        // at start.
        State = !Close;
		oldpos=MicroCircle.transform.localPosition;
		oldsca=MicroCircle.transform.localScale;
        if (Close)
        {
            clickCount = 0;
            MicroCircle.transform.localPosition = new Vector3(0, 0, 0);
            MicroCircle.transform.localScale = new Vector3(0, 0, 0);
        }
		// Because this is true, the first show or close call skips iTween.Stop.
		animationCompleted = true;
	}
    public bool AnimationCompleted {
        get {
            return animationCompleted;
        }
    }

	// Update is called once per frame
	void Update () {
        if (DemoMode)
        {
            if (Input.GetMouseButtonDown(0))
            {
                clickCount++;

                if (clickCount % 2 == 1)
                {
                    showmicrosee();
                }
                else {
                    closemicrosee();
                }	
            }
        }
	}

    private Vector3 tween_from;
    private Vector3 tween_to;
    /// <summary>
    /// Runs each frame of the move tween, with value going from 0 to 1. For example, value 0.25
    /// puts the circle a quarter of the way from tween_from to tween_to.
    /// </summary>
    public void tween_onupdate(float value)
    {
        this.MicroCircle.transform.localPosition = tween_from * (1.0f - value) + tween_to * value;
    }

    public void tween_oncomplete()
    {
        // Both the move and the scale tweens call this, so animationCompleted turns true when the first of them
        // finishes.
        animationCompleted = true;
    }

    public void switchmicrosee() {
        this.State = !this.State;
        if (this.State)
            showmicrosee();
        else
            closemicrosee();

    }
	
	public void showmicrosee(){
        this.State = true;

        if (!animationCompleted)
            iTween.Stop(MicroCircle);

        animationCompleted = false;


        // Starting from the current position lets a reversal begin mid-tween without a jump.
        tween_from = this.MicroCircle.transform.localPosition;
        tween_to = oldpos;
        iTween.ValueTo(MicroCircle, iTween.Hash("name", "microsee_move",
            "from", 0, "to", 1,
            "time", Mtime, "easetype", iTween.EaseType.easeOutElastic,
            "onupdatetarget", this.gameObject, "onupdate", "tween_onupdate",
            "oncompletetarget", this.gameObject, "oncomplete", "tween_oncomplete"));


        iTween.ScaleTo(MicroCircle, iTween.Hash("name", "microsee_scale", "scale", 
            oldsca, "time", Mtime, "easetype", iTween.EaseType.easeOutElastic,
            "oncompletetarget", this.gameObject, "oncomplete", "tween_oncomplete"));
	}
    
	public void closemicrosee(){

        this.State = false;

        if (!animationCompleted)
            iTween.Stop(MicroCircle);

        animationCompleted = false;


        tween_from = this.MicroCircle.transform.localPosition;
        tween_to = new Vector3(0,0,0);
        // Closing takes a third of Mtime with a quart ease; for example, Mtime 0.9 gives 0.3
        // seconds.
        iTween.ValueTo(MicroCircle, iTween.Hash("name", "microsee_move", 
            "from", 0, "to", 1,
            "time", Mtime / 3, "easetype", iTween.EaseType.easeOutQuart, 
            "onupdatetarget", this.gameObject, "onupdate", "tween_onupdate",
            "oncompletetarget", this.gameObject, "oncomplete", "tween_oncomplete"));
           
        iTween.ScaleTo(MicroCircle, iTween.Hash("name", "microsee_scale",
            "scale", new Vector3(0,0,0), "time", Mtime / 3, "easetype", iTween.EaseType.easeOutQuart,
             "oncompletetarget", this.gameObject, "oncomplete", "tween_oncomplete"));
	}
}
