/// <summary>
/// The play mode chosen for a new game. SaveStructure.gameLevel stores it as an int, so Time (0)
/// is what a fresh save means.
/// </summary>
public enum GameLevel
{
	Time,
	Relax
}
