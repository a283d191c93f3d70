// Stand-in for the Unity engine: Material, Renderer, Canvas and RenderMode.
namespace UnityEngine
{
	public class Material : Object
	{
		public Material() { }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; }

		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
	}

	public class Renderer : Component
	{
		Material instance;
		public Material sharedMaterial { get; set; }

		/// <summary>The renderer's own material instance, copied from sharedMaterial on first use.</summary>
		public Material material
		{
			get { return instance ?? (instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material()); }
			set { instance = value; }
		}
	}

	public enum RenderMode
	{
		ScreenSpaceOverlay,
		WorldSpace
	}

	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
	}
}
