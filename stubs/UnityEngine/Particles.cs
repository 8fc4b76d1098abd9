// Stand-in for Unity 4's legacy ParticleEmitter: the emission settings the game switches. No
// particles are simulated or drawn; turning emission on or off is logged as "[render] <object>
// emits" or "[render] <object> stops emitting" (what a scene or prefab sets up is not logged).
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		bool emitting = true;
		public float minSize = 0.1f, maxSize = 0.1f;
		public float minEmission = 50f, maxEmission = 50f;

		public bool emit
		{
			get { return emitting; }
			set
			{
				if (value != emitting && Engine.suspend == 0 && !gameObject.isAsset)
					Engine.Output?.Invoke("[render] " + name + (value ? " emits" : " stops emitting"));
				emitting = value;
			}
		}
	}
}
