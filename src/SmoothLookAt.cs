/*
 * After other updates each frame, turns this object toward target. In smooth mode, it eases its
 * forward axis toward the target with a damped slerp. Otherwise it snaps its -forward axis onto
 * the target and fades alpha toward 0 inside minDistance and toward 1 outside it.
 */
using UnityEngine;

public class SmoothLookAt : MonoBehaviour
{
	public Transform target;
	public float damping = 6f;
	public bool smooth = true;
	public float minDistance = 10f;

	public string property = string.Empty;
	private float alpha = 1f;
	private Color color;

	private Transform _myTransform;

	void Awake()
	{
		_myTransform = transform;
	}

	// Use this for initialization
	void Start(){
	}
	
	// Update is called once per frame
	void Update (){
	}

	void LateUpdate()
	{
		if (target)
		{
			if (smooth)
			{
				Quaternion rotation = Quaternion.LookRotation(target.position - _myTransform.position);
				// With damping 6 at 60 fps, each frame covers about a tenth of the remaining
				// angle.
				_myTransform.rotation = Quaternion.Slerp(_myTransform.rotation, rotation, Time.deltaTime * damping);
			}
			else
			{
				_myTransform.rotation = Quaternion.FromToRotation(-Vector3.forward, (target.position - _myTransform.position).normalized);

				float distance = Vector3.Distance(target.position, _myTransform.position);
				if (distance < minDistance){
					alpha = Mathf.Lerp(alpha, 0, Time.deltaTime * 2f);
				}
				else{
					alpha = Mathf.Lerp(alpha, 1, Time.deltaTime * 2f);
				}
			}
		}
	}
}
