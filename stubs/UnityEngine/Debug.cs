// Stand-in for UnityEngine.Debug (Unity 5.x): the game's log goes to standard output; errors are counted for the tests.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return true; }
		}

		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Engine.ErrorCount++;
			Console.WriteLine("Error: " + message);
		}

		internal static void LogException(Exception e, Object context)
		{
			Engine.ErrorCount++;
			Console.WriteLine("Exception in " + (Object.IsNull(context) ? "?" : context.ToString()) + ": " + e);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}
	}
}
