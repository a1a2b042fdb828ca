/// <summary>
/// Hashed signal IDs for tap-to-continue, replay start and replay end messages.
/// </summary>
public static class GameSignals {
	public static int TapToContinue = Messenger.SignalHash("tapToContinue");
	
	public static int ReplayStart = Messenger.SignalHash("replayStart");
	public static int ReplayEnd = Messenger.SignalHash("replayEnd");
}
