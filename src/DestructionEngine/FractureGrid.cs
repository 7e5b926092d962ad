using System.Collections.Generic;
using UnityEngine;

namespace DestructionEngine
{
	/// <summary>
	/// The planes that split the box min..max into about the given number of equal cells, more of them
	/// along its longer sides. A side of no length is not split.
	/// </summary>
	internal class FractureGrid
	{
		public FractureGrid(Vector3 min, Vector3 max, int cells)
		{
			this._min = min;
			this._max = max;
			this._cells = cells;
		}

		public void CreateGrid()
		{
			this._planes.Clear();
			Vector3 size = this._max - this._min;
			float volume = 1f;
			int axes = 0;
			for (int a = 0; a < 3; a++)
			{
				if (size[a] > 1E-04f)
				{
					volume *= size[a];
					axes++;
				}
			}
			if (axes == 0)
			{
				return;
			}
			float cellSize = Mathf.Pow(volume / Mathf.Max(1, this._cells), 1f / axes);
			for (int a = 0; a < 3; a++)
			{
				int count = size[a] > 1E-04f ? Mathf.Max(1, Mathf.RoundToInt(size[a] / cellSize)) : 1;
				Vector3 normal = Vector3.zero;
				normal[a] = 1f;
				for (int i = 1; i < count; i++)
				{
					this._planes.Add(new Plane(normal, this._min + size * ((float)i / count)));
				}
			}
		}

		public readonly List<Plane> _planes = new List<Plane>();

		private readonly Vector3 _min;

		private readonly Vector3 _max;

		private readonly int _cells;
	}
}
