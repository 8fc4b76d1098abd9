// Stand-in for the Loom threading helper (global Loom): runs work "on another thread" and hands
// calls back to Unity's main thread. To keep runs reproducible no thread is made: the work runs at
// once on the main thread, so every dispatch to the main thread runs at once too (as Loom does
// when already on it), with the caller waiting for it. Like a thread's, the work's exceptions do
// not reach the starter: they are logged.
using System;
using System.Threading;
using UnityEngine;

public static class Loom
{
	public static void StartSingleThread(ThreadStart work, System.Threading.ThreadPriority priority, bool safeMode)
	{
		Run(() => work());
	}

	public static void StartSingleThread(ParameterizedThreadStart work, object argument, System.Threading.ThreadPriority priority, bool safeMode)
	{
		Run(() => work(argument));
	}

	public static void DispatchToMainThread(Action call, bool waitForExecution, bool safeMode = true)
	{
		call();
	}

	public static object DispatchToMainThreadReturn(Func<object, object> call, object argument, bool waitForExecution)
	{
		return call(argument);
	}

	static void Run(Action work)
	{
		try
		{
			work();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}
}
