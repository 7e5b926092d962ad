using System.Collections.Generic;
using UnityEngine;

namespace DestructionEngine
{
	/// <summary>
	/// A pooled piece of an exploded mesh. In use it flies off (or stays still when cracked), may start its
	/// sound emitter on impact, and goes back to the pool as its deactivation options say.
	/// </summary>
	public class Fragment : MonoBehaviour
	{
		/// <summary>
		/// Caches the components and adds the mesh parts; the fragment is idle afterwards
		/// </summary>
		public void Reset()
		{
			this.fragmentTransform = base.transform;
			this.fragmentRigidbody = base.GetComponent<Rigidbody>();
			this.fragmentRigidbody2D = base.GetComponent<Rigidbody2D>();
			this.meshFilter = this.Need<MeshFilter>();
			this.meshRenderer = this.Need<MeshRenderer>();
			if (this.useMeshCollider && !this.is2dMode)
			{
				this.meshCollider = this.Need<MeshCollider>();
				this.meshCollider.convex = true;
				base.GetComponent<BoxCollider>().enabled = false;
			}
			this.inUse = false;
			this.CrackUsed = false;
		}

		public void SetPhysicsOptions(FragmentOption options, bool meshColliders)
		{
			this._options = options;
			base.gameObject.layer = LayerMask.NameToLayer(options._layer);
			this.fragmentRigidbody.mass = options._mass;
			this.fragmentRigidbody.useGravity = options._useGravity;
			this.fragmentRigidbody.maxAngularVelocity = options._maxAngularVelocity;
			this.fragmentRigidbody.constraints = (options._freezePositionX ? RigidbodyConstraints.FreezePositionX : 0)
				| (options._freezePositionY ? RigidbodyConstraints.FreezePositionY : 0)
				| (options._freezePositionZ ? RigidbodyConstraints.FreezePositionZ : 0)
				| (options._freezeRotationX ? RigidbodyConstraints.FreezeRotationX : 0)
				| (options._freezeRotationY ? RigidbodyConstraints.FreezeRotationY : 0)
				| (options._freezeRotationZ ? RigidbodyConstraints.FreezeRotationZ : 0);
			Collider collider = meshColliders ? this.meshCollider : base.GetComponent<BoxCollider>();
			collider.enabled = !options._disableColliders;
		}

		/// <summary>
		/// In 2D a fragment moves in X and Y and turns about Z; there is no 2D mesh collider.
		/// </summary>
		public void SetPhysicsOptions2D(FragmentOption options, bool meshColliders)
		{
			this._options = options;
			base.gameObject.layer = LayerMask.NameToLayer(options._layer);
			this.fragmentRigidbody2D.mass = options._mass;
			this.fragmentRigidbody2D.gravityScale = options._useGravity ? 1f : 0f;
			this.fragmentRigidbody2D.constraints = (options._freezePositionX ? RigidbodyConstraints2D.FreezePositionX : 0)
				| (options._freezePositionY ? RigidbodyConstraints2D.FreezePositionY : 0)
				| (options._freezeRotationZ ? RigidbodyConstraints2D.FreezeRotation : 0);
			base.GetComponent<BoxCollider2D>().enabled = !options._disableColliders;
		}

		public void SetSFXOptions(FragmentSFX sfx)
		{
			this._sfx = sfx;
		}

		/// <summary>
		/// Shows the mesh and pushes the fragment with the force (its speed is force / mass, within the
		/// options' limits). A cracked fragment stays still.
		/// </summary>
		public void Explode(Mesh mesh, Material material, Vector3 force, bool crack)
		{
			this.meshFilter.sharedMesh = mesh;
			this.meshRenderer.sharedMaterial = material;
			Bounds bounds = mesh.bounds;
			Vector3 spin = (this._options._randomAngularVelocityVector ? Random.onUnitSphere : this._options._angularVelocityVector.normalized) * this._options._angularVelocity;
			spin = crack ? Vector3.zero : Vector3.ClampMagnitude(spin, this._options._maxAngularVelocity);
			if (this.is2dMode)
			{
				BoxCollider2D box = base.GetComponent<BoxCollider2D>();
				box.offset = bounds.center;
				box.size = bounds.size;
				this.fragmentRigidbody2D.isKinematic = crack;
				this.fragmentRigidbody2D.velocity = crack ? Vector2.zero : Vector2.ClampMagnitude(force / this.fragmentRigidbody2D.mass, this._options._maxVelocity);
				this.fragmentRigidbody2D.angularVelocity = spin.z * Mathf.Rad2Deg;
			}
			else
			{
				if (this.useMeshCollider)
				{
					this.meshCollider.sharedMesh = mesh;
				}
				else
				{
					BoxCollider box = base.GetComponent<BoxCollider>();
					box.center = bounds.center;
					box.size = bounds.size;
				}
				this.fragmentRigidbody.isKinematic = crack;
				this.fragmentRigidbody.velocity = crack ? Vector3.zero : Vector3.ClampMagnitude(force / this.fragmentRigidbody.mass, this._options._maxVelocity);
				this.fragmentRigidbody.angularVelocity = spin;
				this.fragmentRigidbody.WakeUp();
			}
			this.inUse = true;
			this.CrackUsed = crack;
			this._time = 0f;
			this._played = false;
			this._scale = this.fragmentTransform.localScale;
			base.gameObject.SetActive(true);
		}

		/// <summary>
		/// Hides the fragment and gives it back to the pool
		/// </summary>
		public void Deactivate()
		{
			this.inUse = false;
			this.CrackUsed = false;
			base.gameObject.SetActive(false);
		}

		private void Update()
		{
			FragmentDeactivation deactivation = (this.destructionParameters == null) ? null : this.destructionParameters._fragmentDeactivation;
			if (!this.inUse || deactivation == null)
			{
				return;
			}
			this._time += Time.deltaTime;
			if (deactivation._deactivateOptions == EDeactivateOptions.OUTSIDE_OF_CAMERA && !this.meshRenderer.isVisible)
			{
				this.Deactivate();
			}
			else if (deactivation._deactivateOptions == EDeactivateOptions.TIME_OUT)
			{
				float left = 1f - this._time / deactivation._deactivateTimeout;
				if (left <= 0f)
				{
					this.Deactivate();
				}
				else if (deactivation._fadeoutOptions == EFadeoutOptions.SCALE_DOWN)
				{
					this.fragmentTransform.localScale = this._scale * left;
				}
				else if (deactivation._fadeoutOptions == EFadeoutOptions.FADE_OUT_ALPHA)
				{
					Material material = this.meshRenderer.material;
					Color color = material.color;
					color.a = left;
					material.color = color;
				}
			}
		}

		/// <summary>
		/// On impact, by its chance, starts a copy of the emitter for its timeout: once per flight when it
		/// plays only once, and no more at a time than the emitter maximum (one when sounds don't mix)
		/// </summary>
		private void OnCollisionEnter(Collision collision)
		{
			FragmentSFX sfx = this._sfx;
			if (!this.inUse || sfx == null || sfx._fragmentEmitter == null || (sfx._playOnlyOnce && this._played) || Random.Range(0, 100) >= sfx._chanceToPlay)
			{
				return;
			}
			Fragment._emitters.RemoveAll((GameObject e) => e == null);
			if (Fragment._emitters.Count >= (sfx._mixMultipleSounds ? sfx._emitersMax : Mathf.Min(1, sfx._emitersMax)))
			{
				return;
			}
			GameObject emitter = Object.Instantiate<GameObject>(sfx._fragmentEmitter, this.fragmentTransform.position, Quaternion.identity);
			Object.Destroy(emitter, sfx._particleTimeout);
			Fragment._emitters.Add(emitter);
			this._played = true;
		}

		private T Need<T>() where T : Component
		{
			T component = base.GetComponent<T>();
			return (component != null) ? component : base.gameObject.AddComponent<T>();
		}

		public Transform fragmentTransform;

		public Rigidbody fragmentRigidbody;

		public Rigidbody2D fragmentRigidbody2D;

		public MeshFilter meshFilter;

		public MeshRenderer meshRenderer;

		public MeshCollider meshCollider;

		public bool inUse;

		public bool CrackUsed;

		public bool useMeshCollider;

		public bool is2dMode;

		public bool fragmentExploding;

		public DestructionParams destructionParameters;

		private static readonly List<GameObject> _emitters = new List<GameObject>();

		private FragmentOption _options;

		private FragmentSFX _sfx;

		private float _time;

		private Vector3 _scale;

		private bool _played;
	}
}
