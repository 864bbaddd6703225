// Stand-in for Unity's UnityEngine.Debug (Unity engine console): writes to the process console; the Draw* calls are plain.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
