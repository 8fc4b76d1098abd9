using UnityEngine;

/// <summary>
/// Workers' building and processing clock: the build-up power-up sets it to 2.
/// It scales Time.deltaTime, so a paused game stops it too; 1 is normal speed.
/// </summary>
public static class TimeBuildKeeper {
	public static float timescale = 1f;
	
	public static float deltaTime {
		get {
			return Time.deltaTime * timescale;
		}
	}
}
