// Stand-in for UnityEngine.GUILayout: nothing is drawn; Button answers true, once, for the label
// the host has clicked.
namespace UnityEngine
{
	public class GUILayout
	{
		static string clicked;

		// Host-side: the next Button with this label (in an OnGUI pass) answers true.
		public static void Click(string label) { clicked = label; }

		public static bool Button(string text)
		{
			if (clicked == null || text != clicked)
				return false;
			clicked = null;
			return true;
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
		public static void EndScrollView() { }

		internal static void Reset() { clicked = null; }
	}
}
