// Stand-in for Unity 4's legacy ParticleEmitter: the emission settings the game switches. No
// particles are simulated or drawn.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minSize = 0.1f, maxSize = 0.1f;
		public float minEmission = 50f, maxEmission = 50f;
	}
}
