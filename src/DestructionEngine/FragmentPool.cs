/*
 * Holds a fixed array of reusable Fragment objects and applies bulk operations to all of them.
 * Allocate builds the pool by cloning one temporary template poolSize times, then parents each
 * inactive clone under the pool. The template carries a box collider, a rigidbody and a Fragment,
 * or their 2D versions. The other methods query free or active fragments, reset transforms, push
 * physics, sound or explosion settings, and sleep or wake rigidbodies. Most of them read _pool
 * without a null check, so a nonzero Allocate has to come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Jobs;

namespace DestructionEngine
{
	public class FragmentPool : MonoBehaviour
	{
		public static FragmentPool _pInstance
		{
			get
			{
				return FragmentPool._instance;
			}
		}

		public int _pPoolSize
		{
			get
			{
				return (this._pool == null) ? 0 : this._pool.Length;
			}
		}

		public Fragment[] _pPool
		{
			get
			{
				return this._pool;
			}
		}

		private void Awake()
		{
			// The pool that woke most recently becomes the static instance, and Allocate parents
			// new fragments under it.
			FragmentPool._instance = this;
			base.gameObject.name = "FragmentPool";
		}

		private void OnDestroy()
		{
			if (this._pool == null)
			{
				return;
			}
			foreach (Fragment fragment in this._pool)
			{
				// Fragments whose object is already gone are skipped.
				if (fragment.fragmentTransform != null)
				{
					UnityEngine.Object.Destroy(fragment.fragmentTransform.gameObject);
				}
			}
			this._pool = null;
		}

		public List<Fragment> GetAvailableFragments(int size)
		{
			// Returns up to size fragments that are not in use and still have a live transform, in
			// pool order. Fewer come back when fewer are free, and a size of zero gives an empty
			// list.
			return (from t in this._pool
			where !t.inUse
			select t into f
			where !(f.fragmentTransform == null)
			select f).Take(size).ToList<Fragment>();
		}

		public int GetAvailableCrackFragmentsCount()
		{
			var list = this._pool;

			int result = 0;
			int num = list.Length;
			for (int i = 0; i < num; i++)
			{
				// This counts by CrackUsed, a flag separate from inUse, so the total can differ
				// from the number of free fragments.
				if (list[i].CrackUsed == false)
				{
					result++;
				}
			}
			return result;
		}

		public void Reset(DestructionParams parameters)
		{
			var list = this._pool;

			int num = list.Length;
			for (int i = 0; i < num; i++)
			{
				var fragment = list[i];
				fragment.destructionParameters = parameters;
				fragment.fragmentTransform.localScale = Vector3.one;
				// Every fragment gets the new parameters and unit scale, but only idle ones are
				// hidden, so fragments in use stay visible.
				if (!fragment.inUse)
				{
					fragment.fragmentTransform.gameObject.SetActive(false);
				}
			}
		}

		public void Allocate(int poolSize, bool useMeshColliders, bool use2dCollision)
		{
			// A size of zero leaves any existing pool untouched. Otherwise the old fragments are
			// destroyed before the new array replaces them.
			if (poolSize == 0)
			{
				return;
			}
			if (this._pool != null)
			{
				this.DestroyFragments();
			}
			this._meshColliders = useMeshColliders;
			GameObject original = new GameObject("FragmentRoot", new Type[]
			{
				typeof(BoxCollider),
				typeof(Rigidbody),
				typeof(Fragment)
			});
			// In 2D mode the 3D template is discarded, so the clones carry only 2D physics
			// components.
			if (use2dCollision)
			{
				GameObject original2 = new GameObject("FragmentRoot2D", new Type[]
				{
					typeof(BoxCollider2D),
					typeof(Rigidbody2D),
					typeof(Fragment)
				});
				UnityEngine.Object.Destroy(original);
				original = original2;
			}
			Transform fragmentParent = FragmentPool._pInstance.transform;
			List<Fragment> list = new List<Fragment>();
			for (int i = 0; i < poolSize; i++)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(original);
				gameObject.transform.parent = fragmentParent;
				Fragment fragment = gameObject.GetComponent<Fragment>();
				fragment.useMeshCollider = useMeshColliders;
				fragment.is2dMode = use2dCollision;
				// Each clone is configured and reset before it is hidden, so the pool starts with
				// every fragment inactive.
				fragment.Reset();
				list.Add(fragment);
				gameObject.SetActive(false);
			}
			this._pool = list.ToArray();
			// The template itself was only a source for cloning and is not kept in the pool.
			UnityEngine.Object.Destroy(original);
		}

		public void ResetTransform()
		{
			var list = this._pool;

			int num = list.Length;
			for (int i = 0; i < num; i++)
			{
				var fragment = list[i];
				fragment.fragmentTransform.parent = base.transform;
				fragment.fragmentTransform.localPosition = Vector3.zero;
				fragment.fragmentTransform.localRotation = Quaternion.identity;
				fragment.fragmentTransform.localScale = Vector3.one;
			}
		}

		public void WakeUp()
		{
			var list = this._pool;

			int num = list.Length;
			for (int i = 0; i < num; i++)
			{
				var fragment = list[i];
				fragment.fragmentRigidbody.WakeUp();
			}
		}

		public void Sleep()
		{
			var list = this._pool;

			int num = list.Length;
			for (int i = 0; i < num; i++)
			{
				var fragment = list[i];
				fragment.fragmentRigidbody.Sleep();
			}
		}

		public void DestroyFragments()
		{
			var list = this._pool;

			int num = list.Length;
			for (int i = 0; i < num; i++)
			{
				var fragment = list[i];
				UnityEngine.Object.Destroy(fragment.fragmentTransform.gameObject);
			}
			this._pool = null;
		}

		public void DeactivateFragments()
		{
			var list = this._pool;

			int num = list.Length;
			for (int i = 0; i < num; i++)
			{
				var fragment = list[i];
				// This only clears the in-use flag. The objects stay active until Reset hides
				// them.
				fragment.inUse = false;
			}
		}

		public void SetExplodableFragments(bool explodable, bool dontUseTag)
		{
			var list = this._pool;

			int num = list.Length;
			for (int i = 0; i < num; i++)
			{
				var fragment = list[i];
				// Every fragment becomes non-kinematic here, whatever the value of explodable.
				fragment.fragmentRigidbody.isKinematic = false;
				fragment.fragmentExploding = explodable;
				if (!dontUseTag)
				{
					fragment.fragmentTransform.gameObject.tag = ((!explodable) ? "Untagged" : "ExplodableFragment");
				}
			}
		}

		public void SetFragmentPhysicsOptions(FragmentOption options, bool physics2d)
		{
			var list = this._pool;

			int num = list.Length;
			if (physics2d)
			{
				for (int i = 0; i < num; i++)
				{
					var fragment = list[i];
					// The collider choice comes from the last Allocate call, not from the options
					// object.
					fragment.SetPhysicsOptions2D(options, _meshColliders);
				}
			}
			else
			{
				for (int i = 0; i < num; i++)
				{
					var fragment = list[i];
					fragment.SetPhysicsOptions(options, _meshColliders);
				}
			}
		}

		public void SetSFXOptions(FragmentSFX sfx)
		{
			var list = this._pool;

			int num = list.Length;
			for (int i = 0; i < num; i++)
			{
				var fragment = list[i];
				fragment.SetSFXOptions(sfx);
			}
		}

		public List<Fragment> GetActiveFragments()
		{
			var list = new List<Fragment>();
			foreach (Fragment fragment in this._pool)
			{
				if (fragment.inUse)
				{
					list.Add(fragment);
				}
			}
			return list;
		}

		private static FragmentPool _instance;

		private Fragment[] _pool;

		private bool _meshColliders;
	}
}
