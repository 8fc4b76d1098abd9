using UnityEngine;

/// <summary>
/// Goblins' and witches' clock: the freeze power-up and the level 4 tutorial set it to 0.
/// It scales Time.deltaTime, so a paused game stops it too; 1 is normal speed.
/// </summary>
public static class TimeFreezeKeeper {
	public static float timescale = 1f;
	
	public static float deltaTime {
		get {
			return Time.deltaTime * timescale;
		}
	}
}
