/*
 * Holds one public static scale vector, initially (1, 1).
 */
using UnityEngine;
namespace BelteMex.UnityUI.Tool
{
    public class ImageSizeTool : MonoBehaviour
    {
		public static Vector2 Scale = new Vector2(1.0f, 1.0f);
    } 
}
