/*
 * At start, gives every child mesh's material a render queue picked by this object's own name:
 * 2900 for Stone2, 2800 for Castle, otherwise 1500.
 */
using UnityEngine;

[RequireComponent(typeof (MeshRenderer))]
public class BottomLayer : MonoBehaviour {
	
	public BottomLayer ()
	{
	}

	// Use this for initialization
	public void Start () {
		foreach (MeshFilter child in GetComponentsInChildren<MeshFilter>()) {
			if (this.gameObject.name.Contains("Stone2")) {
				child.renderer.material.renderQueue=2900;
			} else if (this.gameObject.name.Contains("Castle")) {
				child.renderer.material.renderQueue=2800;
			} else {
				child.renderer.material.renderQueue=1500;
			}
		}
	}
}
