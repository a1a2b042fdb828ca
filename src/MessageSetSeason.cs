/// <summary>
/// Sent on construction once a season has been applied.
/// </summary>
public class MessageSetSeason : Message {
	public MessageSetSeason() {
		this.SendMessage();
	}

	public static MessageSetSeason Send(Arena.Season season) {
		return new MessageSetSeason();
	}
}
