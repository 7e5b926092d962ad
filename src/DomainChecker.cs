using UnityEngine;

/// <summary>
/// Startup initialisation step; the trusted domain list and the allow-all switch are set in the
/// Inspector.
/// </summary>
public class DomainChecker : InitialisationObject
{
	public override void startInitialising()
	{
	}

	private bool CheckTrustedDomains()
	{
		return false;
	}

	private const string LOG_TAG = "[DomainChecker] ";

	[SerializeField]
	private string[] _trustedDomains;

	[SerializeField]
	private bool _allowAllDomains;
}
