// Stand-in for the Unity engine's KeyCode (headless): the keys and mouse buttons the game and its input stand-in use, with the engine's names and values (mouse button n is Mouse0 + n).
namespace UnityEngine {
	public enum KeyCode {
		None = 0,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		BackQuote = 96,
		A = 97,
		C = 99,
		D = 100,
		P = 112,
		R = 114,
		S = 115,
		U = 117,
		W = 119,
		KeypadMultiply = 268,
		KeypadMinus = 269,
		KeypadPlus = 270,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		F1 = 282,
		LeftControl = 306,
		Mouse0 = 323,
		Mouse1 = 324
	}
}
