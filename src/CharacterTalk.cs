/// <summary>
/// Who speaks a dialog line.
/// </summary>
public enum CharacterTalk
{
	Giselle,
	Dwarf,
	Wizard
}
