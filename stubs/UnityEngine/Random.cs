// Stand-in for Unity's UnityEngine.Random (Unity engine random numbers), seeded by EngineHost.Reset for repeatable tests.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random(0);

		public static void InitState(int seed) { rng = new System.Random(seed); }

		/// <summary>Integer in [min, max); min when max is not above min.</summary>
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

	}
}
