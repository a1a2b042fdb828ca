/// <summary>
/// Sent on construction with the quality level that was chosen.
/// </summary>
public class MessageSetQuality : Message {
	public int qualityLevel;

	public MessageSetQuality(int qualityLevel) {
		this.qualityLevel = qualityLevel;
		this.SendMessage();
	}

	public static MessageSetQuality Send(int qualityLevel) {
		return new MessageSetQuality(qualityLevel);
	}
}
