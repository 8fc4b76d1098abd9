using UnityEngine;
using System.Collections.Generic;

public static class FlockHelper {
	/// <summary>
	/// Shuffles the list in place (Fisher-Yates), using Unity's random numbers.
	/// </summary>
	public static void Shuffle<T>(IList<T> list) {
		for (int i = list.Count - 1; i > 0; i--) {
			int j = Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}
}
