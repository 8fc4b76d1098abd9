// Stand-in for Unity's rendering parts: Renderer (MeshRenderer, SkinnedMeshRenderer), Material,
// Texture, MovieTexture, MeshFilter and an orthographic Camera. Nothing is drawn; a texture put on
// a renderer's material is logged as "[render] <object> shows <texture>".
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material own;

		// Like Unity, the first read gives this renderer its own copy of the material it has (a
		// clone made by Instantiate shares its original's material until then).
		public Material material
		{
			get
			{
				if (own == null || own.owner != this) own = new Material(this, own);
				return own;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class MeshFilter : Component { }

	public class Material : Object
	{
		internal Renderer owner;
		Texture texture;
		// Unity's default queue for opaque geometry.
		public int renderQueue = 2000;

		public Material() { }

		internal Material(Renderer owner, Material source)
		{
			this.owner = owner;
			if (source == null) return;
			name = source.name;
			texture = source.texture;
			renderQueue = source.renderQueue;
		}

		public Texture mainTexture
		{
			get { return texture; }
			set
			{
				texture = value;
				if (owner != null)
					Engine.Output?.Invoke("[render] " + owner.gameObject.name + " shows " + (value == null ? "nothing" : value.name != "" ? value.name : "a " + value.GetType().Name));
			}
		}
	}

	public class Texture : Object { }

	// A blank movie: it has no frames, and once Play is called it counts as loaded and plays until
	// Stop.
	public class MovieTexture : Texture
	{
		// The movie's soundtrack; a blank movie has none.
		public AudioClip audioClip;
		public bool isReadyToPlay { get; private set; }
		public bool isPlaying { get; private set; }

		public void Play() { isReadyToPlay = true; isPlaying = true; }

		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		// Half the view height in world units (Unity's default 5).
		public float orthographicSize = 5f;

		// Pixels map linearly onto the view rectangle centred on the camera; z is the distance in
		// front of it.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float aspect = (float)Screen.width / Screen.height;
			Vector3 local = new Vector3((p.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
				(p.y / Screen.height * 2f - 1f) * orthographicSize, p.z);
			return transform.position + transform.rotation * local;
		}
	}
}
