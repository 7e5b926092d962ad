using UnityEngine;

namespace DestructionEngine
{
	public class LSHash
	{
		public int Capacity()
		{
			return default(int);
		}

		public void Clear()
		{
		}

		public int Hash(Vector3 p)
		{
			return default(int);
		}

		/// <summary>
		/// Hashes two points in one call; the out parameters need no initialization by the caller.
		/// </summary>
		public void Hash(Vector3 p0, Vector3 p1, out int hash0, out int hash1)
		{
			hash0 = default(int);
			hash1 = default(int);
		}

		private readonly Vector3[] _buckets;

		private readonly float _bucketSize2;

		private int _count;
	}
}
