/// <summary>
/// SeldadorSpriteCtrl's mode: flip through the sprites, or pulse the scale.
/// </summary>
public enum SeldadorSpriteCtrlType {
	KSCT_CROSSFADE,
	KSCT_SCALE
}
