// Stand-in for Unity's UnityEngine.LayerMask (Unity engine layers): a bit mask, converting both ways with int, and the
// layer names (built-ins, plus those the host gives with EngineHost.NameLayer).
namespace UnityEngine
{
	public struct LayerMask
	{
		int mask;
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { LayerMask m; m.mask = i; return m; }

		internal static readonly string[] names = new string[32];

		internal static void ResetNames()
		{
			System.Array.Clear(names, 0, 32);
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
		}

		static LayerMask() { ResetNames(); }

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < 32; i++) if (names[i] != null && names[i] == layerName) return i;
			return -1;
		}
	}
}
