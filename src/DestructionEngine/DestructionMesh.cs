/*
 * Splits a mesh held as plain arrays: Cut divides its triangles by a plane and SplitIslands
 * separates groups of triangles that share no vertex position, both adding the pieces to a
 * caller's list. A Part builds each piece by recording every vertex as a blend of two source
 * vertices, then interpolates all attributes in ToMesh. ToUnityMesh turns a piece into an engine
 * Mesh.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DestructionEngine
{
	public class DestructionMesh
	{
		/// <summary>
		/// Mean and axis-aligned bounds of the points. For example, (0,0,0) and (2,4,0) give ctr
		/// (1,2,0), min (0,0,0) and max (2,4,0). An empty list gives all zeros.
		/// </summary>
		public static void CalculateCentroid(List<Vector3> vertices, ref Vector3 ctr, ref Vector3 min, ref Vector3 max)
		{
			ctr = Vector3.zero;
			min = max = vertices.Count > 0 ? vertices[0] : Vector3.zero;
			foreach (Vector3 v in vertices)
			{
				ctr += v;
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			if (vertices.Count > 0)
			{
				ctr /= vertices.Count;
			}
		}

		public Mesh ToUnityMesh()
		{
			Mesh mesh = new Mesh();
			mesh.vertices = this._vertices;
			mesh.normals = this._normals;
			mesh.uv = this._uv;
			mesh.tangents = this._tangents;
			mesh.colors32 = this._colors32;
			// Triangles are assigned after vertices so their indices are checked against the new
			// vertex array.
			mesh.triangles = this._triangles;
			mesh.RecalculateBounds();
			return mesh;
		}

		/// <summary>
		/// Splits the triangles along the plane, without capping the cut, and adds the sides that hold
		/// triangles to result. A mesh that lies on one side is added as it is.
		/// </summary>
		public void Cut(Plane plane, List<DestructionMesh> result)
		{
			// Signed distance of each vertex. A vertex exactly on the plane sets neither flag and
			// is kept on both sides.
			float[] d = new float[this._vertices.Length];
			bool front = false, back = false;
			for (int i = 0; i < d.Length; i++)
			{
				d[i] = plane.GetDistanceToPoint(this._vertices[i]);
				front |= d[i] > 0f;
				back |= d[i] < 0f;
			}
			if (!front || !back)
			{
				result.Add(this);
				return;
			}
			List<int> poly = new List<int>(4);
			// The first pass builds the front piece (side 1) and the second builds the back piece
			// (side -1). Each pass has its own Part, so vertex indices restart.
			for (int side = 1; side >= -1; side -= 2)
			{
				Part part = new Part();
				for (int t = 0; t < this._triangles.Length; t += 3)
				{
					poly.Clear();
					for (int k = 0; k < 3; k++)
					{
						int a = this._triangles[t + k], b = this._triangles[t + (k + 1) % 3];
						// Keeps the start of each edge if it lies on this side or on the plane.
						if (d[a] * side >= 0f)
						{
							poly.Add(part.Vertex(a, a, 0f));
						}
						if (d[a] * d[b] < 0f)
						{
							// Ordering the pair as (lo, hi) gives both triangles that share an
							// edge the same key and the same t, so they share one cut vertex. With
							// d[lo]=2 and d[hi]=-6, t = 2/8 = 0.25, the point where the distance
							// is 0.
							int lo = Mathf.Min(a, b), hi = Mathf.Max(a, b);
							poly.Add(part.Vertex(lo, hi, d[lo] / (d[lo] - d[hi])));
						}
					}
					// The polygon has at most four corners and is fanned from its first corner in
					// edge order, which keeps the winding. Fewer than three corners add nothing.
					for (int k = 2; k < poly.Count; k++)
					{
						part._triangles.Add(poly[0]);
						part._triangles.Add(poly[k - 1]);
						part._triangles.Add(poly[k]);
					}
				}
				if (part._triangles.Count > 0)
				{
					result.Add(part.ToMesh(this));
				}
			}
		}

		/// <summary>
		/// Adds each island (triangles joined by vertices at the same place) to result as its own mesh;
		/// a mesh of one island is added as it is.
		/// </summary>
		public void SplitIslands(List<DestructionMesh> result)
		{
			// Vertices within the hash's bucket distance share an id, so duplicated seam vertices
			// still join. Ids stay below the vertex count, so they index root.
			LSHash hash = new LSHash(this._vertices.Length);
			int[] ids = new int[this._vertices.Length];
			int[] root = new int[this._vertices.Length];
			for (int i = 0; i < ids.Length; i++)
			{
				ids[i] = hash.Hash(this._vertices[i]);
				root[i] = i;
			}
			for (int t = 0; t < this._triangles.Length; t += 3)
			{
				int r = Find(root, ids[this._triangles[t]]);
				root[Find(root, ids[this._triangles[t + 1]])] = r;
				root[Find(root, ids[this._triangles[t + 2]])] = r;
			}
			Dictionary<int, Part> islands = new Dictionary<int, Part>();
			// Each triangle goes to the Part of its first corner's root, and Vertex(v, v, 0)
			// copies each source vertex once per island.
			for (int t = 0; t < this._triangles.Length; t += 3)
			{
				int r = Find(root, ids[this._triangles[t]]);
				Part part;
				if (!islands.TryGetValue(r, out part))
				{
					islands[r] = part = new Part();
				}
				for (int k = 0; k < 3; k++)
				{
					int v = this._triangles[t + k];
					part._triangles.Add(part.Vertex(v, v, 0f));
				}
			}
			if (islands.Count <= 1)
			{
				result.Add(this);
				return;
			}
			foreach (Part part in islands.Values)
			{
				result.Add(part.ToMesh(this));
			}
		}

		/// <summary>
		/// Path halving: each step points i at its grandparent, which shortens later searches.
		/// </summary>
		private static int Find(int[] root, int i)
		{
			while (root[i] != i)
			{
				i = root[i] = root[root[i]];
			}
			return i;
		}

		/// <summary>
		/// A mesh being built from a source mesh: each of its vertices lies at _t along the source vertices
		/// _from to _to
		/// </summary>
		private class Part
		{
			public readonly List<int> _triangles = new List<int>();

			private readonly List<int> _from = new List<int>();

			private readonly List<int> _to = new List<int>();

			private readonly List<float> _t = new List<float>();

			private readonly Dictionary<long, int> _ids = new Dictionary<long, int>();

			/// <summary>
			/// Returns this Part's index for the vertex at t from a to b, creating it on first
			/// request. The key packs a into the high 32 bits and b into the low 32 bits, so (a, b)
			/// and (b, a) differ.
			/// </summary>
			public int Vertex(int a, int b, float t)
			{
				long key = ((long)a << 32) | (uint)b;
				int id;
				if (!this._ids.TryGetValue(key, out id))
				{
					id = this._from.Count;
					this._ids[key] = id;
					this._from.Add(a);
					this._to.Add(b);
					this._t.Add(t);
				}
				return id;
			}

			public DestructionMesh ToMesh(DestructionMesh source)
			{
				// An attribute is carried over only when the source has one entry per vertex;
				// otherwise the piece gets an empty array for it.
				int n = this._from.Count, all = source._vertices.Length;
				DestructionMesh mesh = new DestructionMesh
				{
					_triangles = this._triangles.ToArray(),
					_vertices = new Vector3[n],
					_normals = new Vector3[source._normals != null && source._normals.Length == all ? n : 0],
					_uv = new Vector2[source._uv != null && source._uv.Length == all ? n : 0],
					_tangents = new Vector4[source._tangents != null && source._tangents.Length == all ? n : 0],
					_colors32 = new Color32[source._colors32 != null && source._colors32.Length == all ? n : 0]
				};
				for (int i = 0; i < n; i++)
				{
					int a = this._from[i], b = this._to[i];
					float t = this._t[i];
					mesh._vertices[i] = Vector3.LerpUnclamped(source._vertices[a], source._vertices[b], t);
					if (mesh._normals.Length > 0)
					{
						// Renormalized because blending two unit vectors shortens them.
						mesh._normals[i] = Vector3.LerpUnclamped(source._normals[a], source._normals[b], t).normalized;
					}
					if (mesh._uv.Length > 0)
					{
						mesh._uv[i] = Vector2.LerpUnclamped(source._uv[a], source._uv[b], t);
					}
					if (mesh._tangents.Length > 0)
					{
						mesh._tangents[i] = source._tangents[a] + (source._tangents[b] - source._tangents[a]) * t;
					}
					if (mesh._colors32.Length > 0)
					{
						// Converts the channels to floating-point Color for the blend and back to
						// Color32.
						mesh._colors32[i] = Color.Lerp(source._colors32[a], source._colors32[b], t);
					}
				}
				return mesh;
			}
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
