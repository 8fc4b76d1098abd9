/*
 * Plain data record with public fields for one item's part, position, scale, need and give amounts
 * and status; it has no methods.
 */
using UnityEngine;

public class Item
{
	public string name;
	public Part part;
	public float x;
	public float y;
	public float z;
	public float scaleX;
	public int needFood;
	/// <summary>
	/// Unlike the zero-default fields, needWorker, needMana, give, give2 and maxUpgrade start at
	/// nonzero values.
	/// </summary>
	public int needWorker = 1;
	public int needWood;
	public int needMana = 10;
	public int needGold;
	public int give = 1;
	public int needStone;
	public int give2 = 1;


	public int maxUpgrade = 1;
	public int poison;
	public bool hidden;
	public int startLevel;

	public int setObjective;
	public CharStatus stat = CharStatus.Idle;
}
