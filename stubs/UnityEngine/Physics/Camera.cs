// Stand-in for the Unity engine: Camera (main is the first enabled camera tagged "MainCamera").
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get { return Array.Find(allCameras, c => c.CompareTag("MainCamera")); }
		}

		/// <summary>The enabled cameras on active objects.</summary>
		public static Camera[] allCameras
		{
			get { return Array.FindAll(Object.FindObjectsOfType<Camera>(), c => c.isActiveAndEnabled); }
		}
	}
}
