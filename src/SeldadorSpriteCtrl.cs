/*
 * Animates a sprite each physics step while StartAnim is set. KSCT_CROSSFADE flips through the spr
 * frames, and KSCT_SCALE pulses the scale. When cam is assigned, the flagged axes first take a
 * scale derived from the camera's field of view. runtime adds up fixedDeltaTime and drives both
 * modes; ReSet rewinds it to 0.
 */
using UnityEngine;

public class SeldadorSpriteCtrl : MonoBehaviour
{

    /// <summary>
    /// Seconds per sprite in crossfade mode, and the length of one sweep in scale mode.
    /// </summary>
    public float time = 1;
    public bool loop = true;

    public Camera cam = null;
    public SeldadorSpriteCtrlType CtrlType=SeldadorSpriteCtrlType.KSCT_CROSSFADE;
    public bool scaleX = true;
    public bool scaleY = true;
    public bool scaleZ = true;
    public float scaleRate = 0.5f;
    public float MinScale = 0.5F;
    public float MaxScale = 2;
    public Sprite[] spr;

    private int i = 0;
    private float runtime = 0;
    private bool Playback = false;

    /// <summary>
    /// True from the start; StopAnim freezes the animation without resetting runtime.
    /// </summary>
    private bool StartAnim = true;

    public void PlayAnim() {
        StartAnim = true;
    }

    public void StopAnim() {
        StartAnim = false;
    }

    void Start()
    {
        i = (int)(time / (spr.Length - 1));
    }

    void FixedUpdate()
    {
        if (!StartAnim)
            return;


        float r = 0;
        float scaleX1 = this.transform.localScale.x;
        float scaleY1 = this.transform.localScale.y;
        float scaleZ1 = this.transform.localScale.z;
        if (cam != null)
        {
            // r is negative for any positive FOV, for example 0.5*(0-60) = -30. The axes flagged
            // to scale become +30, and the others keep their own scale.
            r = this.scaleRate * (0 - this.cam.fieldOfView);
            if (this.scaleX)
                scaleX1 = -r;
            if (this.scaleY)
                scaleY1 = -r;
            if (this.scaleZ)
                scaleZ1 = -r;
        }


        if (this.CtrlType == SeldadorSpriteCtrlType.KSCT_CROSSFADE)
        {
            runtime += Time.fixedDeltaTime;

            this.transform.localScale = new Vector3(scaleX1, scaleY1, scaleZ1);

            // Play Texture	
            int id = 0;
            if (runtime > 0 && spr.Length > 0)
            {
                // Each sprite shows for time seconds; for example, time 0.5 and runtime 1.2 give
                // id 2. Past the last sprite, that sprite stays shown, and with loop set runtime
                // restarts at 0.
                id = (int)(runtime / time);
                if (id < spr.Length)
                    this.GetComponent<SpriteRenderer>().sprite = spr[id];
                else
                {
                    if (this.loop)
                        runtime = 0;
                }
            }
        }
        else if (CtrlType == SeldadorSpriteCtrlType.KSCT_SCALE)
        {


            // Play Scale
            float progress = 0;
            {
                // With loop set, runtime climbs to time and then falls back to 0, ping-pong style.
                // Without loop, it keeps growing past time.
                if (Playback)
                {
                    runtime -= Time.fixedDeltaTime;
                    if (runtime <= 0)
                        Playback = false;
                }
                else
                {
                    runtime += Time.fixedDeltaTime;
                    if (runtime >= time)
                    {
                        if (this.loop)
                        {
                            runtime += Time.fixedDeltaTime;
                            Playback = true;
                        }
                    }
                }

                // Clamped to the range MinScale to MaxScale. For example, time 2 and runtime 0.5
                // give 0.25, which the defaults raise to 0.5.
                progress = runtime / time;
                if (progress < MinScale)
                    progress = MinScale;
                else if (progress > MaxScale)
                    progress = MaxScale;

                // Each flagged axis is reduced by progress from the base scale read above.
                if (this.scaleX)
                    scaleX1 -= progress;
                if (this.scaleY)
                    scaleY1 -= progress;
                if (this.scaleZ)
                    scaleZ1 -= progress;

                this.transform.localScale = new Vector3(scaleX1, scaleY1, scaleZ1);
            }
        }


    }

    public void ReSet()
    {
        runtime = 0;
    }

}
