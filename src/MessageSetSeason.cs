/// <summary>
/// Sent on construction with the season that was just applied.
/// </summary>
public class MessageSetSeason : Message {
	public Arena.Season season;

	public MessageSetSeason(Arena.Season season) {
		this.season = season;
		this.SendMessage();
	}

	public static MessageSetSeason Send(Arena.Season season) {
		return new MessageSetSeason(season);
	}
}
