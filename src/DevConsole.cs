/*
 * Runs a toggleable in-game console. Named commands live in a static dictionary keyed by
 * lowercased, trimmed names. ExecuteCommand looks one up, refuses cheat-flagged ones while cheats
 * are off, and appends the returned text to a transcript trimmed near _maxConsoleBufferLength. The
 * canvas's enabled state is the console's open state, and changing it raises consoleOpenCallback.
 * Start registers the built-in commands, and "log" forwards Unity log messages into the transcript
 * until toggled off or destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class DevConsole : MonoBehaviour {

    public enum CommandFlags
    {
        None = 0,
        Cheat = 1
    }

    public class ConsoleCommandSet
    {
        public ConsoleCommand command;
        public CommandFlags flags;

        public ConsoleCommandSet(ConsoleCommand command, CommandFlags flags)
        {
            this.flags = flags;
            this.command = command;
        }

        /// <summary>
        /// True when any bit of flag is also set in flags; with None, which has no bits, it is
        /// always false.
        /// </summary>
        public bool Is(CommandFlags flag)
        {
            return (this.flags & flag) > 0;
        }
    }

    /// <summary>
    /// A command takes no arguments and returns the text to print.
    /// </summary>
    public delegate string ConsoleCommand();

    [Serializable]
    public class ConsoleOpenCallback : UnityEvent<bool> { }

    [SerializeField] private int _maxConsoleBufferLength = 1024;
    [SerializeField] private KeyCode _consoleToggle = KeyCode.BackQuote;
    [SerializeField][FormerlySerializedAs("_textColor")] private Color _foregroundColor = Color.clear;
    [SerializeField] private Color _backgroundColor = Color.clear;

    [InspectorNote("References")]
    [SerializeField] private Canvas _canvas;
    [SerializeField] private UnityEngine.UI.InputField _consoleInput;
    [SerializeField] private UnityEngine.UI.Text _consoleOutput;
    [InspectorNote("Color")]
    [FormerlySerializedAs("_textFields")]
    [SerializeField] private List<Graphic> _foregrounds;
    [SerializeField] private List<Graphic> _backgrounds;
    [InspectorNote("Events")]
    [SerializeField] private ConsoleOpenCallback consoleOpenCallback;

    /// <summary>
    /// Holds the whole transcript, grown and trimmed by WriteToConsole and copied to _consoleOutput
    /// on every write.
    /// </summary>
    private string _consoleBuffer;
    private bool _takeFocus;
    private bool _consoleLogging;

    /// <summary>
    /// Setting either color repaints every graphic in its list at once.
    /// </summary>
    public Color foregroundColor
    {
        get { return _foregroundColor; }
        set {
            _foregroundColor = value;
            _foregrounds.ForEach(t => t.color = _foregroundColor);
        }
    }
    public Color backgroundColor
    {
        get { return _backgroundColor; }
        set
        {
            _backgroundColor = value;
            _backgrounds.ForEach(b => b.color = _backgroundColor);
        }
    }

    // Console visibility
    private bool showConsole
    {
        get { return _canvas.enabled; }
        set {
            _canvas.enabled = value;
            if (consoleOpenCallback != null) {
                consoleOpenCallback.Invoke(value);
            }
            if (value) Focus();
        }
    }

    /// <summary>
    /// Static, so every console shares one cheat state, read elsewhere through cheats; Start resets
    /// it.
    /// </summary>
    private static bool _cheats = false;
    public static bool cheats { get { return _cheats; } }

    private string ActivateCheats() {
        _cheats = true;
        return "Cheats <color=red><b>on</b></color>";
    }
    private string DeactivateCheats() {
        _cheats = false;
        return "Cheats <color=red><b>off</b></color>";
    }

    private string UnlockAllLevels() {
        // Cheat-flagged, so ExecuteCommand blocks it first; this check still refuses direct calls
        // while cheats are off.
        if (!_cheats) return "Cheats disabled: Can't unlock levels";
        return "Sorry, you can't unlock levels in this version of A Day in the Woods";
    }
    private string UnlockAllStars() {
        if (!_cheats) return "Cheats disabled: Can't unlock everything";
        ProfileController<Profiles, Profile>.CurrentProfile.firstTimeRun = false;
        // Sets keys "00" through "59" to 3; the "00" format pads, so 7 becomes "07".
        for (int i = 0; i < 60; i++) {
            ProfileController<Profiles, Profile>.CurrentProfile.stars.MetricSet(i.ToString("00"), 3);
        }
        return "Everything unlocked";
    }

    private string ListCommands() {
        List<string> strings = new List<string>();
        foreach (KeyValuePair<string, ConsoleCommandSet> command in consoleCommands) {
            strings.Add(command.Key);
        }
        // Sorted alphabetically so the listing doesn't depend on dictionary order.
        strings.Sort((a, b) => a.CompareTo(b));
        return string.Join("\n", strings.ToArray());
    }

    /// <summary>
    /// Toggles the log subscription; _consoleLogging tracks it so the handler is added at most
    /// once.
    /// </summary>
    private string LogConsole() {
        if (_consoleLogging) {
            Application.logMessageReceived -= HandleLogMessageReceived;
            _consoleLogging = false;
            return "Console logging <b>disabled</b>";
        } else {
            Application.logMessageReceived += HandleLogMessageReceived;
            _consoleLogging = true;
            return "Console logging <b>enabled</b>";
        }
    }

    void HandleLogMessageReceived(string condition, string stackTrace, LogType type) {
        string color = string.Empty;
        // Each log type gets a color and an uppercased label, such as WARNING in yellow; any other
        // type throws.
        string prependType = type.ToString().ToUpper();
        switch (type) {
            case LogType.Error:
                color = "red";
                break;
            case LogType.Assert:
                color = "orange";
                break;
            case LogType.Warning:
                color = "yellow";
                break;
            case LogType.Log:
                color = "grey";
                break;
            case LogType.Exception:
                color = "green";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        // Placeholders follow array positions, so {3} takes the color that wraps the whole entry.
        WriteToConsole("<color={3}><b>{0}</b>: {1}\n{2}</color>", new string[] { prependType, condition, stackTrace, color });
    }

    /// <summary>
    /// Static, so commands registered from any instance or other code go into one shared table.
    /// </summary>
    private static Dictionary<string, ConsoleCommandSet> consoleCommands = null;
    /// <summary>
    /// Registering a name again replaces its command and flags instead of throwing; "Stars " and
    /// "stars" map to the same key.
    /// </summary>
    public static void RegisterCommand(string commandName, ConsoleCommand command, CommandFlags flags) {
        if (consoleCommands == null) {
            consoleCommands = new Dictionary<string, ConsoleCommandSet>();
        }
        // The key is checked lowercased and trimmed, as it is stored.
        if (consoleCommands.ContainsKey(commandName.ToLower().Trim())) {
            consoleCommands[commandName.ToLower().Trim()] = new ConsoleCommandSet(command, flags);
        } else {
            consoleCommands.Add(commandName.ToLower().Trim(), new ConsoleCommandSet(command, flags));
        }
    }

    public void ExecuteCommand(string command) {
        // Before any registration, or on empty input, it returns at once without clearing the
        // input.
        if (consoleCommands == null || string.IsNullOrEmpty(command)) return;
        ConsoleCommandSet c = null;
        if (consoleCommands.ContainsKey(command.ToLower().Trim())) {
            c = consoleCommands[command.ToLower().Trim()];
        }
        if (c != null) {
            // Cheat-flagged commands print a refusal instead of running while cheats are off.
            if (c.Is(CommandFlags.Cheat) && _cheats == false) {
                WriteToConsole("Cheats are <color=red>disabled</color>", command);
            } else {
                WriteToConsole(c.command());
            }
        } else {
            WriteToConsole("Incorrect console command: '{0}'", command);
        }

        // The input is cleared and refocused after each handled entry so the next command can be
        // typed at once.
        _consoleInput.text = string.Empty;

        Focus();
    }

    private void WriteToConsole(string text) {
        _consoleBuffer += text + "\n";
        if (_consoleBuffer.Length > _maxConsoleBufferLength) {
            // Trims whole lines from the front. At 1100 chars with a 1024 cap the search runs back
            // from index 76, and a newline at 60 keeps the last 1039 chars. The result can stay
            // slightly over the cap, and with no newline in that span nothing is cut.
            var i = _consoleBuffer.LastIndexOf("\n", _consoleBuffer.Length - _maxConsoleBufferLength);
            if (i >= 0) {
                _consoleBuffer = _consoleBuffer.Substring(i + 1);
            }
        }
        _consoleOutput.text = _consoleBuffer;
    }
    private void WriteToConsole(string text, params string[] args) {
        WriteToConsole(string.Format(text, args));
    }

	void Start () {
        _cheats = false;
        // Hides the console through the property, so listeners get an initial closed event.
        showConsole = false;

        RegisterCommand("backstage", ActivateCheats, CommandFlags.None);
        RegisterCommand("frontstage", DeactivateCheats, CommandFlags.None);
        RegisterCommand("stars", UnlockAllStars, CommandFlags.Cheat);
        RegisterCommand("levels", UnlockAllLevels, CommandFlags.Cheat);
        RegisterCommand("list", ListCommands, CommandFlags.None);
        RegisterCommand("log", LogConsole, CommandFlags.None);

        WriteToConsole("Console initialized...");
	}

    void Update() {
        if (Input.GetKeyUp(_consoleToggle)) {
            showConsole = !showConsole;
        }
        // Escape only closes the console; it never opens it.
        if (showConsole && Input.GetKeyUp(KeyCode.Escape)) {
            showConsole = false;
        }
    }

    // Log forwarding ends with the console.
    void OnDestroy() {
        Application.logMessageReceived -= HandleLogMessageReceived;
    }

    private void Focus() {
        _consoleInput.ActivateInputField();
    }

    void OnValidate() {
        // Reassigning through the properties repaints the graphics whenever inspector values
        // change.
        foregroundColor = _foregroundColor;
        backgroundColor = _backgroundColor;
    }
}
