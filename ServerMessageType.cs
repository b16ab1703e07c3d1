/// <summary>
/// Server message kinds; only Game is declared, with the value 0.
/// </summary>
public enum ServerMessageType
{
	Game
}
