using UnityEngine;
using System;

public class UpdateForwarder : MonoBehaviour
{
	#region Public Fields

	public Action OnUpdateFunction;

	#endregion

	#region Private Functions

	private void Awake()
	{
		// The callback must already be set when Awake runs; otherwise the component removes
		// itself.
		if( OnUpdateFunction == null )
		{
			Destroy( this );
		}
	}

	/// <summary>
	/// Unity local function to check for updates in the logic.
	/// </summary>
	private void Update()
	{
		OnUpdateFunction();
	}

	#endregion
}
