using UnityEngine;

namespace DestructionEngine
{
	/// <summary>
	/// As a struct, each copy holds its own position, rotation and scale, while _parent still
	/// refers to the same Transform.
	/// </summary>
	public struct DestructionTransform
	{
		public DestructionTransform(Transform unityTransform)
		{
			this._position = default(Vector3);
			this._rotation = default(Quaternion);
			this._localScale = default(Vector3);
			this._parent = null;
		}

		public Vector3 InverseTransformDirection(Vector3 dir)
		{
			return default(Vector3);
		}

		public Vector3 InverseTransformPoint(Vector3 pnt)
		{
			return default(Vector3);
		}

		public Vector3 TransformPoint(Vector3 pnt)
		{
			return default(Vector3);
		}

		public Vector3 _position;

		public Quaternion _rotation;

		public Vector3 _localScale;

		public Transform _parent;
	}
}
