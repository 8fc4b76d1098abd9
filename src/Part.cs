/// <summary>
/// What a level item is. LevelEditor.SaveEditor leaves buildings at the default value, so Building
/// is 0. Level files store the value as an int.
/// </summary>
public enum Part
{
	Building,
	Resource,
	Worker,
	Wizard,
	Goblin,
	Witch
}
