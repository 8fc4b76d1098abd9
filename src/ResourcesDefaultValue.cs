/// <summary>
/// Plain holder of five resource amounts, each starting at zero.
/// </summary>
public class ResourcesDefaultValue
{
	public int food;
	public int wood;
	public int gold;
	public int stone;
	public int mana;
}
