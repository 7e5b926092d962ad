using System;
using Newtonsoft.Json;

/// <summary>
/// Represents the parameters of deferred deep link provided by SDK.
/// </summary>
[Serializable]
public class SingularLinkParams
{
	private string _deeplink;

	private string _passthrough;

	private bool _isDeferred;

	[JsonProperty("deeplink")]
	public string Deeplink
	{
		get { return _deeplink; }
		set { _deeplink = value; }
	}

	[JsonProperty("passthrough")]
	public string Passthrough
	{
		get { return _passthrough; }
		set { _passthrough = value; }
	}

	/// <summary>
	/// The JSON key is snake_case; when it is absent, Newtonsoft leaves this at false, the bool
	/// default.
	/// </summary>
	[JsonProperty("is_deferred")]
	public bool IsDeferred
	{
		get { return _isDeferred; }
		set { _isDeferred = value; }
	}
}
