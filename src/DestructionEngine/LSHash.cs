using UnityEngine;

namespace DestructionEngine
{
	/// <summary>
	/// Spatial hash: points closer than the bucket size share one id. Ids run from 0 in the order the
	/// points are first seen.
	/// </summary>
	public class LSHash
	{
		public struct InternalUnit
		{
			public int _id;
		}

		public LSHash(int capacity)
		{
			this._buckets = new Vector3[capacity];
			this._bucketSize2 = 1E-06f;
		}

		public int Capacity()
		{
			return this._buckets.Length;
		}

		public void Clear()
		{
			this._count = 0;
		}

		public int Hash(Vector3 p)
		{
			for (int i = 0; i < this._count; i++)
			{
				if ((this._buckets[i] - p).sqrMagnitude <= this._bucketSize2)
				{
					return i;
				}
			}
			this._buckets[this._count] = p;
			return this._count++;
		}

		/// <summary>
		/// Hashes two points in one call; the out parameters need no initialization by the caller.
		/// </summary>
		public void Hash(Vector3 p0, Vector3 p1, out int hash0, out int hash1)
		{
			hash0 = this.Hash(p0);
			hash1 = this.Hash(p1);
		}

		/// <summary>
		/// The unit of the midpoint of the segment v0-v1
		/// </summary>
		public InternalUnit Add(Vector3 v0, Vector3 v1, int triangleID)
		{
			return new InternalUnit { _id = this.Hash((v0 + v1) * 0.5f) };
		}

		private readonly Vector3[] _buckets;

		private readonly float _bucketSize2;

		private int _count;
	}
}
