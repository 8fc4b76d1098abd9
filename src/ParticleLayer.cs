/*
 * Sets the attached emitter's material to render queue 3500 at start.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleEmitter))]
public class ParticleLayer : MonoBehaviour {
	public ParticleLayer()
	{
	}

	public void Start()
	{
		particleEmitter.renderer.material.renderQueue = 3500;
	}
}
