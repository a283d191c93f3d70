// Stand-in for the Unity engine: SceneManager (UnityEngine.SceneManagement); the host's Engine.SceneBuilder builds the scene.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Destroys every object not kept by DontDestroyOnLoad, then builds scene <paramref name="sceneBuildIndex"/> (at the end of the frame when called during one).</summary>
		public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
	}
}
