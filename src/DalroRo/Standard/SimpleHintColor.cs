/*
 * Pulses an Image's colour between A and B along a sine wave at Speed cycles per second, with the
 * alpha scaled by Alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DalroRo.Standard
{
public class SimpleHintColor : MonoBehaviour {

    public Image Target;
    public float Speed = 1f;
    public Color A = new Color(1f,1f,1f,1f);
    public Color B = new Color(1f, 1f, 1f, 1f);

    public float Alpha = 0f;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update ()
    {
        // Maps the sine's -1..1 range onto 0..1; with Speed 1 the colour goes A to B and back once
        // per second.
        float time = (Mathf.Sin(Time.time * Mathf.PI * 2f * Speed) + 1f) / 2f;
        Color color = Color.Lerp(A, B, time);

        // With Alpha at its default of 0, the image is fully transparent.
        color.a *= Alpha;

        Target.color = color;
	}
}
}
