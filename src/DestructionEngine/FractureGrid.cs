using UnityEngine;

namespace DestructionEngine
{
	internal class FractureGrid
	{
		public void CreateGrid()
		{
		}
	}
}
