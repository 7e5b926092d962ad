/*
 * Unity component that holds the global Time.timeScale at 0.01 while slow motion is enabled and
 * sets it back to 1 when disabled.
 */
using System;
using UnityEngine;

namespace DestructionEngine
{
	public class DestructionSlowMotion : MonoBehaviour
	{
		private void Start()
		{
			this._destructionController = UnityEngine.Object.FindObjectOfType<DestructionController>();
		}

		public void EnableSlowMotion(bool status)
		{
			this._slowmo = status;
			if (this._slowmo)
			{
				this._slowMotionSpeed = 0f;
			}
			else
			{
				Time.timeScale = 1f;
			}
		}

		public void Update()
		{
			if (this._slowmo)
			{
				if (this._slowMotionSpeed > 0.01f)
				{
					return;
				}
				// The counter grows by deltaTime over _slowMotionTime plus 0.05, which keeps the
				// divisor positive at zero. Once it passes 0.01, Update returns early.
				this._slowMotionSpeed += Time.deltaTime / (this._slowMotionTime + 0.05f);
				Time.timeScale = 0.01f;
			}
		}

		public float _slowMotionTime;

		private DestructionController _destructionController;

		private float _slowMotionSpeed;

		private bool _slowmo;
	}
}
