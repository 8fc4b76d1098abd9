/// <summary>
/// A level's mark on the world map: Present (open, no medal yet) or the medal won.
/// </summary>
public enum LevelStatus
{
	Present,
	Bronze,
	Silver,
	Gold
}
