using UnityEngine;

/// <summary>
/// The level timer's clock: the hourglass power-up and the tutorials set it to 0.
/// It scales Time.deltaTime, so a paused game stops it too; 1 is normal speed.
/// </summary>
public static class TimeHourGlassKeeper {
	public static float timescale = 1f;
	
	public static float deltaTime {
		get {
			return Time.deltaTime * timescale;
		}
	}
}
