/// <summary>
/// How urgent a message is; saved with the message.
/// </summary>
public enum Urgency
{
}
