/// <summary>
/// A character's state. Level files store it as an int, so the order here is part of their format.
/// </summary>
public enum CharStatus
{
	Idle,
	WaitingToWork,
	Working,
	ProcessingResource,
	Returning,
	Trapped,
	FleeToIdle,
	FleeToTrapped
}
