// Stand-in for the Unity engine: Physics.Raycast against the enabled colliders of active objects.
namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		/// <summary>The nearest collider the ray enters within maxDistance, on a layer in layerMask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if (!collider.enabled || !collider.gameObject.activeInHierarchy || ((1 << collider.gameObject.layer) & layerMask) == 0)
					continue;
				float distance;
				if (collider.bounds.IntersectRay(ray, out distance) && distance <= maxDistance && (!found || distance < hitInfo.distance))
				{
					hitInfo = new RaycastHit { collider = collider, distance = distance };
					found = true;
				}
			}
			return found;
		}
	}
}
