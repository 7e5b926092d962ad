/*
 * Runs explosion requests one at a time, in arrival order. Enqueue copies a controller's settings
 * into a DestructionParams with a fresh id and starts it if nothing is running. The Core reports
 * completion with that id through OnExplosionFinished, which dequeues the request, calls its
 * callback and starts the next one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DestructionEngine
{
	internal class DestructionQueue
	{
		public DestructionQueue(Core core)
		{
			this.queue = new Queue<DestructionParams>();
			this.core = core;
		}

		public void Enqueue(DestructionController exploderObject, DestructionController.OnExplosion callback, bool crack, params GameObject[] target)
		{
			// The controller's fields are read now, so later changes to them don't affect this
			// request. Ids start at 1.
			this.queue.Enqueue(new DestructionParams
			{
				_position = exploderObject.transform.position,
				_radius = exploderObject._radius,
				_useCubeRadius = exploderObject._useCubeRadius,
				_cubeRadius = exploderObject._cubeRadius,
				_force = exploderObject._force,
				_useForceVector = exploderObject._useForceVector,
				_forceVector = exploderObject._forceVector,
				_frameBudget = exploderObject._frameBudget,
				_targetFragments = exploderObject._targetFragments,
				_fragmentPoolSize = exploderObject._fragmentPoolSize,
				_dontUseTag = exploderObject._dontUseTag,
				_explodeSelf = exploderObject._explodeSelf,
				_hideSelf = exploderObject._hideSelf,
				_destroyOriginalObject = exploderObject._destroyOriginalObject,
				_splitMeshIslands = exploderObject._splitMeshIslands,
				_use2DCollision = exploderObject._use2DCollision,
				_disableRadiusScan = exploderObject._disableRadiusScan,
				_uniformFragmentDistribution = exploderObject._uniformFragmentDistribution,
				_fragmentOptions = exploderObject._fragmentOptions.Clone(),
				_fragmentDeactivation = exploderObject._fragmentDeactivation.Clone(),
				_fragmentSFX = exploderObject._fragmentSFX.Clone(),
				_targets = target,
				_exploderGameObject = exploderObject.gameObject,
				_callback = callback,
				_crack = crack,
				_id = ++this.lastId
			});
			this.ProcessQueue();
		}

		/// <summary>
		/// Hands the oldest explosion to the core unless it is already running
		/// </summary>
		private void ProcessQueue()
		{
			// The _processing flag stops a head that is already running from being handed to the
			// core twice.
			if (this.queue.Count > 0 && !this.queue.Peek()._processing)
			{
				this.queue.Peek()._processing = true;
				this.core.Run(this.queue.Peek(), this);
			}
		}

		public void OnExplosionFinished(int id, long ellapsedMS)
		{
			// An id other than the running head's is ignored, so a late or repeated report can't
			// dequeue another request.
			if (this.queue.Count == 0 || this.queue.Peek()._id != id)
			{
				return;
			}
			// Dequeued before the callback, so a callback that enqueues starts the next request
			// itself; the ProcessQueue call below then finds that request flagged.
			DestructionParams finished = this.queue.Dequeue();
			finished._processing = false;
			if (finished._callback != null)
			{
				finished._callback(ellapsedMS);
			}
			this.ProcessQueue();
		}

		private readonly Queue<DestructionParams> queue;

		private readonly Core core;

		private int lastId;
	}
}
