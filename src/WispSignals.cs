/*
 * Registers game, menu and customize event signals, keeping each returned integer id in a static
 * field.
 */
using BbToolkit.Hsm;

public class WispSignals : Signal {
	public static int gameSignal = BbToolkitInternals.EventSignal.Define ("game", 1);
	public static int menuSignal = BbToolkitInternals.EventSignal.Define ("menu", 1);
	public static int customizeSignal = BbToolkitInternals.EventSignal.Define ("customize", 1);
}
