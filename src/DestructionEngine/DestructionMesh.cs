using System.Collections.Generic;
using UnityEngine;

namespace DestructionEngine
{
	public class DestructionMesh
	{
		/// <summary>
		/// Results return through ref parameters, so ctr, min and max must be assigned before
		/// calling.
		/// </summary>
		public static void CalculateCentroid(List<Vector3> vertices, ref Vector3 ctr, ref Vector3 min, ref Vector3 max)
		{
		}

		public Mesh ToUnityMesh()
		{
			return default(Mesh);
		}

		public int[] _triangles;

		public Vector3[] _vertices;

		public Vector3[] _normals;

		public Vector2[] _uv;

		public Vector4[] _tangents;

		public Color32[] _colors32;

		public Vector3 _centroid;

		public Vector3 _min;

		public Vector3 _max;
	}
}
