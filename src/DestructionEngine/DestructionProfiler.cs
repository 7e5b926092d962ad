/*
 * Times named code segments with one stopwatch per key, shared across all callers. Start begins or
 * restarts the key's stopwatch, End stops it, and PrintResults reports each key's elapsed
 * milliseconds as text.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace DestructionEngine
{
	public static class DestructionProfiler
	{
		public static void Start(string key)
		{
			// A repeated key reuses its stopwatch, so only the latest Start-to-End interval is
			// kept, not a running total.
			if (DestructionProfiler.timeSegments.ContainsKey(key))
			{
				DestructionProfiler.timeSegments[key].Reset();
				DestructionProfiler.timeSegments[key].Start();
				return;
			}
			DestructionProfiler.timeSegments[key] = Stopwatch.StartNew();
		}

		public static void End(string key)
		{
			// End on a key that was never started is ignored.
			if (DestructionProfiler.timeSegments.ContainsKey(key))
			{
				DestructionProfiler.timeSegments[key].Stop();
			}
		}

		public static string[] PrintResults()
		{
			string[] result = new string[DestructionProfiler.timeSegments.Count];
			int num = 0;
			foreach (KeyValuePair<string, Stopwatch> keyValuePair in DestructionProfiler.timeSegments)
			{
				result[num] = keyValuePair.Key + " took " + keyValuePair.Value.ElapsedMilliseconds.ToString() + " ms";
				num++;
			}
			return result;
		}

		private static readonly Dictionary<string, Stopwatch> timeSegments = new Dictionary<string, Stopwatch>();
	}
}
