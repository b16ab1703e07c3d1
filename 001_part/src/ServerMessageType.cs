public enum ServerMessageType
{
	Game
}
