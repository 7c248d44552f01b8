/*
 * Each class is an empty, [Serializable] subclass of UnityEvent that fixes the argument types:
 * bool, int, float, string, Object, or two GameObjects. This lets Unity serialize the event as a
 * field.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BelteMex {
	[System.Serializable]
	public class BooleanUnityEvent : UnityEvent<bool>
	{
		//何も継承しない
	}

    [System.Serializable]
    public class IntegerUnityEvent : UnityEvent<int>
    {
        //何も継承しない
    }

    [System.Serializable]
    public class FloatUnityEvent : UnityEvent<float>
    {
    }

    [System.Serializable]
    public class StringUnityEvent : UnityEvent<string>
    {
        //何も継承しない
	}

	[System.Serializable]
	public class ObjectUnityEvent : UnityEvent<Object>
	{
		//何も継承しない
	}

	[System.Serializable]
	public class OnCloneEvent : UnityEvent<GameObject, GameObject>
	{
		//何も継承しない
	}
}
