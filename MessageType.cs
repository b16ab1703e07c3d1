/// <summary>
/// Message kinds; only Server is declared, with the value 0.
/// </summary>
public enum MessageType
{
	Server
}
