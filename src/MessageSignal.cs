/// <summary>
/// What a signal listener receives when Messenger.Post sends its signal.
/// </summary>
public class MessageSignal
{
}
