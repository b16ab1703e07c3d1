public enum MessageType
{
	Server
}
