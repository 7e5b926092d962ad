namespace PrinoLix.UserTrackingFacade
{
	/// <summary>
	/// The user's answer on data tracking, passed on to the ad systems.
	/// </summary>
	public enum EUserConsentState
	{
		UNINIT,
		ACCEPTED,
		DENIED
	}
}
