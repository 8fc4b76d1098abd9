using UnityEngine;

/// <summary>
/// Workers' and wizards' walking clock: the speed-up power-up sets it to 1.5.
/// It scales Time.deltaTime, so a paused game stops it too; 1 is normal speed.
/// </summary>
public static class TimeSpeedKeeper {
	public static float timescale = 1f;
	
	public static float deltaTime {
		get {
			return Time.deltaTime * timescale;
		}
	}
}
