/*
 * On start, gives every mesh here and in children render queue 6500.
 */
using UnityEngine;

public class EffectLayer : MonoBehaviour {
	// Use this for initialization
	private void Start () {
		foreach (MeshFilter child in transform.GetComponentsInChildren<MeshFilter>()) {
			child.renderer.material.renderQueue = 6500;
		}
	}
}
