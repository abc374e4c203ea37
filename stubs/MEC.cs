// Stand-in for More Effective Coroutines (MovementEffects): not the library, only Timing.RunCoroutine.
// A coroutine runs to its first yield at once, then one step a frame (driven by the stand-in
// engine's frame) until it ends.
using System.Collections.Generic;

namespace MovementEffects
{
	public static class Timing
	{
		static readonly List<IEnumerator<float>> coroutines = new List<IEnumerator<float>>();

		public static void RunCoroutine(IEnumerator<float> coroutine)
		{
			if (coroutine.MoveNext())
				coroutines.Add(coroutine);
		}

		internal static void Step()
		{
			foreach (IEnumerator<float> coroutine in coroutines.ToArray())
				if (!coroutine.MoveNext())
					coroutines.Remove(coroutine);
		}

		internal static void Clear()
		{
			coroutines.Clear();
		}
	}
}
