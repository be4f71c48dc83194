// Stand-in for Unity's Debug and Gizmos: logs go to the host's log (stderr), drawing does nothing.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Host.Log.WriteLine(message); }
		public static void LogWarning(object message) { Host.Log.WriteLine("Warning: " + message); }

		public static void LogError(object message)
		{
			Host.ErrorCount++;
			Host.Log.WriteLine("Error: " + message);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public static class Gizmos
	{
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
