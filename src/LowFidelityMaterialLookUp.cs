/*
 * Asset-backed singleton that maps normal materials to their low-fidelity replacements. On a
 * low-fidelity device, Initialise copies the serialized rows into a dictionary and lookups use it.
 * Otherwise _dict stays null and each lookup scans the rows linearly. Both paths return null for a
 * null or unmapped material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * Dictionaries faster but serialisation.
 * Cache faster than search.
 */

public class LowFidelityMaterialLookUp : MirevexScriptableSingleton<LowFidelityMaterialLookUp>
{
	#region Constants

	private const string LOG_TAG = "[LowFidelityMaterialLookUp] ";

	#endregion

	#region Serialized Fields

	[SerializeField]
	private Row[] _rows = null;

	#endregion

	#region Private Fields

	Dictionary<Material, Material> _dict = null;

	#endregion

	#region Public Functions

	public Material GetLowFidelityMaterial( Material normalMaterial )
	{
		if( normalMaterial == null )
		{
			return null;
		}
		if( _dict != null )
		{
			return GetLoFiMaterial_Fast( normalMaterial );
		}
		return GetLoFiMaterial_Slow( normalMaterial );
	}
	#endregion

	#region MirevexSingleton Functions	

	protected override void Initialise()
	{
		base.Initialise();
		if( FidelityFacade._pInstance._pIsLowFidelity )
		{
			Init();
		}
	}	

	#endregion

	#region Private Functions

	/// <summary>
	/// Populates our dictionary with loaded data.
	/// </summary>
	private void Init()
	{
		_dict = new Dictionary<Material, Material>();
		if( _rows != null )
		{
			for( int i = 0; i < _rows.Length; i++ )
			{
				Row row = _rows[i];
				// Null rows and rows without a normal material are skipped. When keys repeat, the
				// first row wins, which matches what Array.Find returns in the slow path.
				if( row != null && row._normalMaterial != null && !_dict.ContainsKey( row._normalMaterial ) )
				{
					// A row's low-fidelity material may itself be null, so even a hit can return
					// null.
					_dict.Add( row._normalMaterial, row._loFiMaterial );
				}
			}
		}
	}

	private Material GetLoFiMaterial_Fast( Material normalMaterial )
	{
		Material loFiMaterial;
		if( _dict.TryGetValue( normalMaterial, out loFiMaterial ) )
		{
			return loFiMaterial;
		}
		return null;
	}

	// Old, slow version, in case Dictionaries are bad in some way.
	private Material GetLoFiMaterial_Slow( Material normalMaterial )
	{
		// If no rows were serialized there are no mappings, so every lookup returns null.
		if( _rows == null )
		{
			return null;
		}
		Row row = Array.Find( _rows, r => r != null && r._normalMaterial == normalMaterial );
		return row != null ? row._loFiMaterial : null;
	}

	#endregion

	#region Serialized data structures

	[Serializable]
	public class Row
	{
		public Material _normalMaterial;
		public Material _loFiMaterial;
	}

	#endregion
}
