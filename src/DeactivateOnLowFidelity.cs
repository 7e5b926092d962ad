/*
 * In Awake, disables every listed component when the fidelity singleton reports low fidelity.
 * Nothing here ever re-enables them.
 */
using UnityEngine;

public class DeactivateOnLowFidelity : MonoBehaviour
{
	#region Constants

	private const string LOG_TAG = "[DeactivateOnLowFidelity] ";

	#endregion

	#region Properties

	[SerializeField] private MonoBehaviour[] _components = null;

	#endregion

	#region Awake

	private void Awake()
	{
		CheckDeactivate();
	}
	#endregion

	#region Private Functions
	private void CheckDeactivate()
	{
		// This check needs FidelityFacade to have computed its device score by the time this Awake
		// runs.
		if( FidelityFacade._pInstance._pIsLowFidelity )
		{
			DoDeactivate();
		}
	}

	private void DoDeactivate()
	{
		if( _components != null )
		{
			for( int i = 0; i < _components.Length; i++ )
			{
				_components[i].enabled = false;
			}
		}
	}

	#endregion
}
