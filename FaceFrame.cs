/// <summary>
/// Seven values numbered 0 to 6 in order, Default being 0.
/// </summary>
public enum FaceFrame
{
	Default,
	Hit,
	speedBoost,
	GoFast,
	Air,
	Bomb,
	Death
}
