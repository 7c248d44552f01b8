/// <summary>
/// Which panel of a ClickPlaySimpleCtrl pair slides: the Top one (closing Down first) or the Down one.
/// </summary>
public enum SlideType {
	SlideDown,
	SlideTop
}
