/// <summary>
/// Where the options panel was opened from.
/// </summary>
public enum OptionMode
{
	Menu,
	MainMenu,
	Game
}
