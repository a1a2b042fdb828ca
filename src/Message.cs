/// <summary>
/// Base of the messages sent through the Messenger. A message is delivered to the listeners of
/// its own type.
/// </summary>
public class Message
{
	/// <summary>
	/// Delivers this message, at once, to every listener of its type, highest priority first.
	/// </summary>
	public void SendMessage()
	{
		Messenger.Deliver(GetType(), this);
	}
}
