/// <summary>
/// Sent on construction with the help tile whose help should be shown.
/// </summary>
public class MessageShowHelpTile : Message {
	public HexHelp tile;

	public MessageShowHelpTile(HexHelp tile) {
		this.tile = tile;
		this.SendMessage();
	}

	public static MessageShowHelpTile Send(HexHelp tile) {
		return new MessageShowHelpTile(tile);
	}
}
