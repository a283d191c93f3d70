// Stand-in for the Unity engine: Collider and BoxCollider (world bounds from the transform).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public virtual Bounds bounds { get { return new Bounds(transform.position, new Vector3(0f, 0f, 0f)); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = new Vector3(0f, 0f, 0f);
		public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

		/// <summary>The axis-aligned box around the eight corners of the collider in world space.</summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 e = size * 0.5f;
				Bounds b = new Bounds(transform.TransformPoint(center - e), new Vector3(0f, 0f, 0f));
				for (int i = 1; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
					b.Encapsulate(transform.TransformPoint(center + corner));
				}
				return b;
			}
		}
	}
}
