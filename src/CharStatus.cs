/// <summary>
/// A character's state. Level files store it as an int, so the order here is part of their format.
/// </summary>
public enum CharStatus
{
	Idle,
	WaitingToWork,
	Working,
	// AIPathMod reads the work a character was sent to under this name.
	ProcessingResource = Working,
	Returning,
	Trapped,
	FleeToIdle,
	FleeToTrapped
}
