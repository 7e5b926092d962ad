// Stands in for RatKingAssets' MobileInputManager: the on-screen joystick that the player control screen feeds and the player reads.
namespace RatKingAssets.MobileInputManager
{
	using UnityEngine;

	public static class MobileInputManager
	{
		// Drag distance in pixels that gives a full-length joystick vector.
		private const float JOYSTICK_RADIUS = 100f;

		private static bool _isActive;
		private static Vector2 _start;

		// Screen-relative XZ move vector (the player turns it by the camera), length 0..1: the pointer's drag from where the touch started.
		public static Vector3 _pJoystickVector
		{
			get
			{
				Vector2 v = Vector2.zero;
				if (_isActive)
					v = ((Input.touchCount > 0 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition) - _start) / JOYSTICK_RADIUS;
				if (v.sqrMagnitude > 1f)
					v = v.normalized;
				return new Vector3(v.x, 0f, v.y);
			}
		}

		public static void HandleJoystickStart(Vector2 position)
		{
			_start = position;
			_isActive = true;
		}

		public static void HandleJoystickEnd()
		{
			_isActive = false;
		}

		public static void DisableInputManager()
		{
			_isActive = false;
		}
	}
}
