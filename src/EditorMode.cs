/// <summary>
/// Which panel of the level editor is being edited.
/// </summary>
public enum EditorMode
{
	Block,
	Objective,
	Upgrade,
	Worker
}
