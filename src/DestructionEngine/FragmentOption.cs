/*
 * Serializable physics settings for fragments: the prefab, freeze flags per axis, the layer name,
 * velocity limits, mass, gravity, collider choices, angular velocity and material. Clone copies
 * every field into a new instance, but the prefab and material are object references, so the copy
 * shares them with the source rather than owning new assets.
 */
using System;
using UnityEngine;

namespace DestructionEngine
{
	[Serializable]
	public class FragmentOption
	{
		public FragmentOption Clone()
		{
			return new FragmentOption
			{
				_fragmentPrefab = _fragmentPrefab,
				_freezePositionX = _freezePositionX,
				_freezePositionY = _freezePositionY,
				_freezePositionZ = _freezePositionZ,
				_freezeRotationX = _freezeRotationX,
				_freezeRotationY = _freezeRotationY,
				_freezeRotationZ = _freezeRotationZ,
				_layer = _layer,
				_explodeFragments = _explodeFragments,
				_maxVelocity = _maxVelocity,
				_inheritParentPhysicsProperty = _inheritParentPhysicsProperty,
				_mass = _mass,
				_useGravity = _useGravity,
				_disableColliders = _disableColliders,
				_meshColliders = _meshColliders,
				_angularVelocity = _angularVelocity,
				_maxAngularVelocity = _maxAngularVelocity,
				_angularVelocityVector = _angularVelocityVector,
				_randomAngularVelocityVector = _randomAngularVelocityVector,
				_fragmentMaterial = _fragmentMaterial
			};
		}

		public GameObject _fragmentPrefab;

		public bool _freezePositionX;

		public bool _freezePositionY;

		public bool _freezePositionZ;

		public bool _freezeRotationX;

		public bool _freezeRotationY;

		public bool _freezeRotationZ;

		/// <summary>
		/// The layer is held as a name string rather than an index, and it defaults to "Default".
		/// </summary>
		public string _layer = "Default";

		public bool _explodeFragments;

		/// <summary>
		/// Defaults: velocity cap 300, mass 1, angular velocity and its cap both 20, with a zero
		/// angular vector that is randomised by default.
		/// </summary>
		public float _maxVelocity = 300f;

		public bool _inheritParentPhysicsProperty;

		public float _mass = 1f;

		public bool _useGravity;

		public bool _disableColliders;

		public bool _meshColliders;

		public float _angularVelocity = 20f;

		public float _maxAngularVelocity = 20f;

		public Vector3 _angularVelocityVector = Vector3.zero;

		public bool _randomAngularVelocityVector = true;

		public Material _fragmentMaterial;
	}
}
