// Stand-in for the Calladex remote logger: writes "[category] message" to the log.
namespace Calladex
{
	public static class RemoteLog
	{
		public static void Log(string category, string message) => UnityEngine.Debug.Log("[" + category + "] " + message);
	}
}
