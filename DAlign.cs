/// <summary>
/// Nine alignment points, a three-by-three grid read row by row from top left.
/// </summary>
public enum DAlign
{
	TopLeft,
	Top,
	TopRight,
	Left,
	Center,
	Right,
	BottomLeft,
	Bottom,
	BottomRight
}
