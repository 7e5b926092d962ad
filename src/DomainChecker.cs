using System;
using UnityEngine;

/// <summary>
/// Startup initialisation step; the trusted domain list and the allow-all switch are set in the
/// Inspector.
/// </summary>
public class DomainChecker : InitialisationObject
{
	public override void startInitialising()
	{
		_isTrusted = CheckTrustedDomains();
		if (!_isTrusted)
			Debug.LogError(LOG_TAG + "This page is not on a trusted domain, the game will not start: " + Application.absoluteURL);
	}

	/// <summary> Start-up never goes past this step on an untrusted page. </summary>
	public override InitialisationState updateInitialisation()
	{
		return _isTrusted ? InitialisationState.FINISHED : InitialisationState.INITIALISING;
	}

	/// <summary> On every platform the page's host must be, or be under, a trusted domain; an empty page is not. </summary>
	private bool CheckTrustedDomains()
	{
		Uri url;
		if (!Uri.TryCreate(Application.absoluteURL, UriKind.Absolute, out url))
			return false;
		string host = url.Host.ToLowerInvariant();
		foreach (string domain in _trustedDomains ?? new string[0])
		{
			string trusted = domain.Trim().ToLowerInvariant();
			if (trusted.Length > 0 && (host == trusted || host.EndsWith("." + trusted)))
				return true;
		}
		return false;
	}

	private bool _isTrusted;

	private const string LOG_TAG = "[DomainChecker] ";

	[SerializeField]
	private string[] _trustedDomains;

	[SerializeField]
	private bool _allowAllDomains;
}
