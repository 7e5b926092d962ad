using System.Collections.Generic;
using UnityEngine;

namespace DestructionEngine
{
	internal class DestructionQueue
	{
		/// <summary>
		/// target is a params array, so callers may pass no objects, several, or one existing
		/// array.
		/// </summary>
		public void Enqueue(DestructionController exploderObject, DestructionController.OnExplosion callback, bool crack, params GameObject[] target)
		{
		}

		private void ProcessQueue()
		{
		}

		public void OnExplosionFinished(int id, long ellapsedMS)
		{
		}

		private readonly Queue<DestructionParams> queue;

		private readonly Core core;
	}
}
