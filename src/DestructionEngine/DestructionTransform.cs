/*
 * Holds a copy of a Transform's world position, rotation, local scale and parent taken at
 * construction, so later moves don't change it. Points are mapped with these stored values.
 */
using UnityEngine;

namespace DestructionEngine
{
	public struct DestructionTransform
	{
		public DestructionTransform(Transform unityTransform)
		{
			this._position = unityTransform.position;
			this._rotation = unityTransform.rotation;
			this._localScale = unityTransform.localScale;
			this._parent = unityTransform.parent;
		}

		public Vector3 InverseTransformDirection(Vector3 dir)
		{
			return Quaternion.Inverse(this._rotation) * dir;
		}

		public Vector3 InverseTransformPoint(Vector3 pnt)
		{
			Vector3 local = Quaternion.Inverse(this._rotation) * (pnt - this._position);
			// Undoes TransformPoint step by step; a zero scale component gives infinite or NaN
			// coordinates.
			return new Vector3(local.x / this._localScale.x, local.y / this._localScale.y, local.z / this._localScale.z);
		}

		public Vector3 TransformPoint(Vector3 pnt)
		{
			return this._position + this._rotation * Vector3.Scale(this._localScale, pnt);
		}

		public Vector3 _position;

		public Quaternion _rotation;

		public Vector3 _localScale;

		public Transform _parent;
	}
}
