/// <summary>
/// What the game is running as: the full game, the demo, the level editor, paused, or starting up.
/// </summary>
public enum GameStatus
{
	Full,
	Demo,
	Editor,
	PauseScreen,
	Starting
}

// UserInterface names this namespace in a using directive; the enums themselves stay global.
namespace enums {}
