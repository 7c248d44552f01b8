/*
 * Sets the object's local scale every frame, either from XScale and YScale or so that XPixel by
 * YPixel maps onto the sprite's texture size, both multiplied by 10.
 */
using UnityEngine;
using BelteMex;

namespace BelteMex
{
	public class SELRENO_OrthoSprite : MonoBehaviour 
	{
		public CustomSetting CustomSetting;

		public float XPixel = 1;
		public float YPixel = 1;
		public float XOffset = 0;
		public float YOffset = 0;
		public float XScale = 1;
		public float YScale = 1;
		
		public bool UseScaleSize;
		
		public Sprite Sprite;

		private int spriteWidth = 1;
		public int SpriteWidth 
		{
			get { return spriteWidth; }
		}
		private int spriteHeight = 1;
		public int SpriteHeight 
		{
			get { return spriteHeight; }
		}

		void Start()
		{
			SpriteRenderer image = GetComponent<SpriteRenderer> ();
			if (image != null)
			{
				// Without a SpriteRenderer both sizes stay at their default of 1.
				spriteWidth = image.sprite.texture.width;
				spriteHeight = image.sprite.texture.height;
			}
		}
		
		void Update()
		{
			UpdateData ();
		}
		
		public void UpdateData()
		{
			Vector3 scale = transform.localScale;
			
			if (UseScaleSize)
			{
				scale.x = XScale * 10;
				scale.y = YScale * 10;
			}
			else
			{
				// E.g. XPixel 256 on a 128-wide texture gives scale.x 20; z keeps its current
				// value.
				scale.x = XPixel * 10 / spriteWidth;
				scale.y = YPixel * 10 / SpriteHeight;
			}
			
			transform.localScale = scale;
		}
		
		public void SetToImageSize()
		{
			// Afterwards pixel mode yields a scale of 10 on both axes.
			XPixel = this.spriteWidth;
			YPixel = this.SpriteHeight;
		}
	}
}
